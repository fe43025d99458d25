/*
 * Lets the user drag selected symbol rows out of the grid, and builds the text formats that such a
 * drag carries. OnMouseDown stores the hit point and decides whether the press may start a drag.
 * gdbSyms_MouseMove waits until the pointer has moved far enough, asks GetClipboardData for five
 * strings, packs them into a DataObject and runs DoDragDrop. gdbSyms_MouseUp applies the selection
 * change that the grid flagged during the press. GetClipboardData first shrinks the selected names
 * to a common dotted root with GetCommonRoot, then writes each selected row through
 * GroupToClipboard (recursing into subgroups) or SymbolToClipboard.
 */
using System;
using System.Text;
using System.IO;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms.Tools;

using ElveRo.PG5.Build;
using ElveRo.PG5.SymbolDB;

namespace ElveRo.PG5.SymbolManager
{
	/// <summary>
	/// Summary Grid Control of the gsymbols
	/// </summary>
    public partial class SymbolGrid : System.Windows.Forms.UserControl
    {
		#region Drag/Drop
        //
        // Drag & Drop/ Copy & Paste
		// We have our own Drag/Drop implementation in order to show symbols in the grouping window
		// and to drag & drop to the register/type-windows and to drag & drop to the i/o mapping view(s)

		private void gdbSyms_MouseMove(object sender, MouseEventArgs e)
		{
			// A drag can only begin here when OnMouseDown left m_bIgnoreClick false, which means
			// the press landed in column 0, 1 or 2. Once a drag has started, m_bIgnoreClick is set
			// to true, so later moves during the same press do not start a second drag.
			if(e.Button == MouseButtons.Left && !m_bIgnoreClick)
			{
                Point pt = new Point(e.X, e.Y);
                // The pointer must move more than half the system drag size from the point stored
                // by OnMouseDown. For example, with a 4 by 4 drag size, a move of 3 pixels on
                // either axis starts the drag and a move of 2 pixels does not.
                if(Math.Abs(e.X - m_mouseDownPt.X) > SystemInformation.DragSize.Width / 2 ||
                    Math.Abs(e.Y - m_mouseDownPt.Y) > SystemInformation.DragSize.Height / 2)
				{
					// Only whole-row ranges are counted, each as Bottom - Top + 1 rows, and cell
					// ranges add nothing. For example, rows 3 to 5 plus row 8 give 3 + 1 = 4.
					int iRows = 0;
                    GridRangeInfoList ranges = gdbSyms.Selections.Ranges;
                    // how many rows do we use
                    foreach(GridRangeInfo ri in ranges)
					{
						if(ri.IsRows)
						{
							iRows += (ri.Bottom - ri.Top) + 1;
						}
					}

                    //OK - we're doing a drag and we have active selection.
                    //However we also need to check for marked lines (via the mouse or keyboard)
                    if (iRows == 0 && gdbSyms.CurrentCell != null && gdbSyms.InRowMove)
                    {
                        if (gdbSyms.InRowMove)
                        {
                            // When no row range is selected but the grid is moving a row, the
                            // current cell's row is added as a whole-row range and the count
                            // becomes 1, so the drag can still proceed.
                            ranges.Add(GridRangeInfo.Row(gdbSyms.CurrentCell.RowIndex));
                            iRows = 1;
                        }
                    }

					if(iRows > 0)
					{
                        // Ends the active cell of the grid before the data is gathered and the
                        // modal drag loop starts.
                        GetGrid().CurrentCell.Deactivate(false);
                            
						DataObject dob = new DataObject();

                        string sText, sInternal, sSaiaSE, sSetText, sGroup;

                        // GetClipboardData returns false when the selection holds no whole-row
                        // range, and in that case no drag is started.
                        if (GetClipboardData(out sText, out sInternal, out sSaiaSE, out sSetText, out sGroup))
						{
                            // set own internal format
                            try
                            {
                                // m_bDirectDrag stays true while DoDragDrop blocks until the drop
                                // ends. It is cleared again after the drag, and also by both mouse
                                // handlers.
                                m_bDirectDrag = true;
                                m_bIgnoreClick = true;
                                if (sSaiaSE.Length > 0)
                                {
                                    // The string from the OldFormat builder is handed over as a
                                    // stream. If WriteStringToMemory returns null, this format is
                                    // simply left out.
                                    MemoryStream ms = WriteStringToMemory(sSaiaSE);
                                    if (ms != null)
                                    {
                                        dob.SetData("CF_PG5_SAIASE3", ms);
                                    }
                                }

                                if (sInternal.Length > 0)
                                {
                                    // Tab-separated records, one per symbol, headed by the owner
                                    // file name (see GetClipboardData).
                                    dob.SetData("CF_PG5_INTERNAL", sInternal);
                                }

                                // set text format to clipboard
                                if (sText.Length > 0)
                                {
                                    // The plain text format carries one full name per line, or
                                    // "type<TAB>expression" for unnamed symbols.
                                    dob.SetData(DataFormats.Text, sText);
                                }

                                // set internal clipboard data
                                if (sGroup.Length > 0)
                                {
                                    // Group header records, headed by the owner file name, which a
                                    // drop target can use to rebuild the group tree.
                                    dob.SetData("CF_PG5_GRINTERNAL", sGroup);
                                }

                                // The owner file is always attached, even when other formats are
                                // empty, so a target can tell which file the rows came from.
                                dob.SetData("CF_PG5_FILE", m_Symbols.FOwner);

                                // set own format too
                                if (sSetText.Length > 0)
                                {
                                    // DataObject.SetText stores the tab-separated symbol list as
                                    // Unicode text, next to the name list that was stored as Text
                                    // above.
                                    dob.SetText(sSetText);
                                }

                                // disable methodes on cancel
                                if (gdbSyms.m_bSelLine)
                                {
                                    // Clears the grid's pending selection flags so that
                                    // gdbSyms_MouseUp, which runs after the drop, does not also
                                    // rewrite the selection.
                                    gdbSyms.m_bSelLine = false;
                                }

                                if (gdbSyms.m_bInvertLine)
                                {
                                    gdbSyms.m_bInvertLine = false;
                                }

                                if (gdbSyms.m_bSelRange)
                                {
                                    gdbSyms.m_bSelRange = false;
                                }

                                // no edit possible 
                                if ((m_Symbols.ReadOnly && !Filter.EditOverrides) || !m_Filter.Editable)
                                {
                                    // Read-only symbols that the filter does not override, or a
                                    // filter that is not editable, offer only Copy and Link, so a
                                    // drop target cannot ask for Move.
                                    this.GetGrid().DoDragDrop(dob, DragDropEffects.Copy | DragDropEffects.Link);
                                }
                                else
                                {
                                    this.GetGrid().DoDragDrop(dob, DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link | DragDropEffects.Scroll);
                                }


                                if (this.spToolTip != null)
                                {
                                    this.spToolTip.Hide();
                                }

                                m_bDirectDrag = false;
                            }
                            catch (Exception ex)
                            {
                                // Any exception raised while building or dragging is shown as a
                                // message box instead of escaping the mouse handler.
                                MessageBox.Show(ex.Message);
                            }
						}
					}
				}
			}
			else if (e.Button != MouseButtons.Left)
			{
                // With no button or another button held, the cell under the pointer is worked out
                // so that its tooltip can be shown. A left button with m_bIgnoreClick set reaches
                // neither branch.
                Point pt = new Point(e.X, e.Y);
				int iRow = 0;
				int iCol = 0;
				gdbSyms.PointToRowCol(pt, out iRow, out iCol, 0);
				ShowTooltipInfo(iRow, iCol);
			}
		}

        /// <summary>
        /// The position is read from Control.MousePosition and converted to grid client
        /// coordinates, not taken from e. This stored point is the origin for the drag threshold in
        /// gdbSyms_MouseMove.
        /// </summary>
        private void OnMouseDown(object sender, MouseEventArgs e)
		{
			int iRow = 0;
			int iCol = 0;
			Point pt = gdbSyms.PointToClient(Control.MousePosition);
            m_mouseDownPt = pt;
            bool b = gdbSyms.PointToRowCol(pt, out iRow, out iCol);

			// A press outside any cell ends a cell edit that is in progress.
			if(!b)
			{
                if (gdbSyms.CurrentCell != null && gdbSyms.CurrentCell.IsEditing)
                {
                    CloseEditing();
                }
			}

			// Presses in columns above 2 cannot start a drag. Each press also clears any leftover
			// drag state.
			m_bIgnoreClick = iCol > 2;
			m_bDirectDrag = false;
            // Selection-change handling in the grid stays suppressed until gdbSyms_MouseUp clears
            // this flag.
            gdbSyms.m_bIgnoreSelChange = true;
			// fix selection bug
			if(b && iRow > 0 && iCol > 0 && !gdbSyms.Selections.Ranges.AnyRangeIntersects(GridRangeInfo.Cell(iRow, iCol)))
			{
                // A right click on a data cell outside the current selection first replaces the
                // selection with that cell. The right click then applies to the clicked cell and
                // not to the earlier selection.
                if (e.Button == MouseButtons.Right)
                {
				    gdbSyms.Selections.Clear(true);
                    gdbSyms.CurrentCell.MoveTo(iRow, iCol, GridSetCurrentCellOptions.SetFocus);
                }
			}
        }

		/// <summary>
		/// Applies at most one of three pending modes that the grid flagged during the press,
		/// checked in order: single line, range, then invert.
		/// </summary>
		private void gdbSyms_MouseUp(object sender, MouseEventArgs e)
		{
			int iRow = 0;
			int iCol = 0;
			Point pt = gdbSyms.PointToClient(Control.MousePosition);
			// The release point also overwrites m_mouseDownPt, and the next OnMouseDown sets it
			// again.
			m_mouseDownPt = pt;
			gdbSyms.PointToRowCol(pt, out iRow, out iCol);

			// disable methodes on cancel
			if (gdbSyms.m_bSelLine)
			{
                // Single-line mode: only the hit row stays selected, and the cursor moves to
                // column 2 of that row.
                gdbSyms.Selections.Clear(true);
                gdbSyms.Selections.Add(GridRangeInfo.Row(iRow));
                gdbSyms.CurrentCell.MoveTo(iRow, 2, GridSetCurrentCellOptions.SetFocus);
                gdbSyms.m_bSelLine = false;
            }
            else
			{
				if (gdbSyms.m_bSelRange)
				{
                    // all selected ranges + ours
                    ArrayList ar = new ArrayList();
                    // Range mode keeps only whole-row ranges. A range is cut off at the hit row
                    // when that row lies strictly inside it. For example, range 3 to 7 with a hit
                    // on row 5 becomes 3 to 5. Otherwise the range is kept whole. The pair is
                    // added once for every row of the range.
                    foreach (GridRangeInfo ri in gdbSyms.Selections.Ranges)
                    {
                        if (ri.IsRows)
                        {
                            // avoid recursive ranges
                            for (int i = ri.Top; i <= ri.Bottom; ++i)
                            {
                                if (iRow > ri.Top && iRow < ri.Bottom)
                                {
                                    ar.Add(new Point(ri.Top, iRow));
                                }
                                else
                                {
                                    ar.Add(new Point(ri.Top, ri.Bottom));
                                }
                            }
                        }
                    }

                    // set new selection without effect
                    gdbSyms.Selections.Clear(true);
                    foreach (Point pt2 in ar)
                    {
                        // Each Point stores a range, with X holding the top row and Y the bottom
                        // row.
                        gdbSyms.Selections.Add(GridRangeInfo.Rows(pt2.X, pt2.Y));
                    }

                    // move cursor to hit position
                    gdbSyms.CurrentCell.MoveTo(iRow, 2);
                    // The range flag is cleared only after the new selection is in place and the
                    // cursor has moved.
                    gdbSyms.m_bSelRange = false;
                }
				else
				{
					if (gdbSyms.m_bInvertLine)
					{
						// all selected ranges - ours
						int iLast = 0;
						// Invert mode takes the rows of every selected range apart, keeps every
						// row except the hit row, and selects each kept row on its own. For
						// example, rows 2 to 4 with a hit on row 3 leave rows 2 and 4.
						ArrayList ar = new ArrayList();
						foreach(GridRangeInfo ri in gdbSyms.Selections.Ranges)
						{
							// resolve recursive ranges
							for(int i = ri.Top; i <= ri.Bottom; ++i)
							{
								if(i != iRow)
								{
									iLast = i;
									ar.Add(i);
								}
							}
						}
						// set new selection without effect
						gdbSyms.Selections.Clear(true);
						foreach(int i in ar)
						{
							gdbSyms.Selections.Add(GridRangeInfo.Row(i));
						}
						// After this check iLast always equals the grid's m_iLastRow, so the
						// cursor moves to that row unless it is 0.
						if(iLast != gdbSyms.m_iLastRow)
						{
							iLast = gdbSyms.m_iLastRow;
						}
						if(iLast != 0)
						{
                            gdbSyms.CurrentCell.MoveTo(iLast, 2);
                        }

						gdbSyms.m_bInvertLine = false;
					}
				}
			}

			// Both flags are reset on every release, whichever mode ran.
			m_bDirectDrag = false;
			gdbSyms.m_bIgnoreSelChange = false;
		}
		#endregion

		#region Clipboard
        /// <summary>
		/// Find common root of groupnames
		/// </summary>
		/// <param name="sItem1">string to extend</param>
		/// <param name="sItem2">string to compare with</param>
		/// <returns>true on success</returns>
        private bool GetCommonRoot(ref string sItem1, string sItem2)
        {
            // Finds the prefix, up to and including a dot, that sItem1 shares with sItem2. With an
            // empty sItem1, "A.B.C" gives "A.B.". With sItem1 "A.B." and sItem2 "A.X.Y", the
            // comparison stops at B against X and gives "A.". When no dot after index 0 is found,
            // sItem1 becomes "" and the method returns false.
            bool bRet = false;
            int iPos = 0;
            if(sItem1.Length == 0)
            {
                sItem1 = sItem2;

                // get last dot
                for(int i = 0; i < sItem1.Length; i++)
                {
                    if(sItem1[i] == '.')
                    {
                        iPos = i;
                    }
                }
            }
            else
            {
                // get last match
                for(int i = 0; i < sItem1.Length; i++)
                {
                    if(i < sItem2.Length && sItem1[i] == sItem2[i])
                    {
                        if(sItem1[i] == '.')
                        {
                            iPos = i;
                        }
                    }
                    else
                    {
                        break;
                    }
                }
            }

            // <group1>.<group2> common of <group_1>.<group2>.<group3>
            if(iPos > 0)
            {
                // A root that already ends at its last dot is kept as it is. A longer one is cut
                // just after that dot.
                if(iPos < sItem1.Length - 1)
                {
                    sItem1 = sItem1.Remove(iPos + 1);
                }

                bRet = true;
            }
            else
            {
                sItem1 = "";
                bRet = false;
            }

            return bRet;
        }

		/// <summary>
		/// Function creates a cb data format in an old (3.3x) style
		/// </summary>
        /// <param name="p_sText">Retrieves text data</param>
		/// <param name="p_sInternal">Retrieves internal (3.3x) data format</param>
		/// <param name="p_sSaiaSE">Retrieves saiase3 format</param>
		/// <returns>true on success</returns>
        private bool GetClipboardData(out string p_sText, out string p_sInternal, out string p_sSaiaSE, out string p_sSetText, out string p_sGroup)
        {
            // Works in two passes over the selection. The first pass, skipped in list mode, finds
            // the common name root. The second pass writes each selected row into the five
            // builders. The return value is true as soon as one whole-row range is seen.
            bool bRet = false;
            StringBuilder sb = new StringBuilder();
            StringBuilder sbInternal = new StringBuilder();
            StringBuilder sbAll = new StringBuilder();
            StringBuilder sbRect = new StringBuilder();
            StringBuilder sbGroupData = new StringBuilder();
            string sRoot = "";
            bool bGrouping = false;
            if (!ListMode)
            {
                // selected
                if (!gdbSyms.Selections.Ranges.ActiveRange.IsEmpty)
                {
                    Syncfusion.Windows.Forms.Grid.GridRangeInfoList ar = gdbSyms.Selections.Ranges;
                    // Keeps only the ranges that no other range contains, in order of Top. Each
                    // range is removed from lWork before it is tested, so it is dropped when a
                    // range not yet processed, or one already accepted, contains it. For example,
                    // rows 2 to 6, rows 3 to 4 and row 10 leave rows 2 to 6 and row 10.
                    GridRangeInfoList lClean = new GridRangeInfoList();
                    GridRangeInfoList lWork = new GridRangeInfoList();
                    foreach (GridRangeInfo ri in ar)
                    {
                        lWork.Add(ri);
                    }

                    foreach (GridRangeInfo ri in ar)
                    {
                        bool bSet = true;
                        
                        lWork.Remove(ri);

                        // Doing an insert sort on the list based on Top
                        if (!lWork.AnyRangeContains(ri) && !lClean.AnyRangeContains(ri))
                        {
                            for (int i = 0; i < lClean.Count; ++i)
                            {
                                if (lClean[i].Top > ri.Top)
                                {
                                    lClean.Insert(i, ri);
                                    bSet = false;
                                    break;
                                }
                            }

                            if (bSet)
                            {
                                lClean.Add(ri);
                            }
                        }
                    }



                    // all selected ranges
                    foreach (GridRangeInfo ri in lClean)
                    {
                        // When the whole table is selected, every row is scanned for the root.
                        // Group rows always take part. Symbol rows take part only when New is 0.
                        if (ri.IsTable)
                        {
                            for (int i = 1; i <= gdbSyms.Model.RowCount; i++)
                            {
                                DataRow dr = gdbSyms.GetDataRow(i);
                                if (dr != null && dr["Type"].ToString() == "GROUP")
                                {
                                    if (!GetCommonRoot(ref sRoot, string.Format("{0}", dr["FullName"].ToString())))
                                    {
                                        // When GetCommonRoot fails it resets sRoot to "", so the
                                        // names are written unshortened and the scan stops.
                                        bGrouping = true;
                                        break;
                                    }
                                }
                                else if (dr != null && (int)dr["New"] == 0 && !GetCommonRoot(ref sRoot, dr["FullName"].ToString()))
                                {
                                    bGrouping = true;
                                    break;
                                }
                            }

                            if (!bGrouping)
                            {
                                continue;
                            }

                            break;
                        }

                        // Selected row ranges refine the same root. The outer loop ends as soon as
                        // a name shares no root with the names before it.
                        if (ri.IsRows)
                        {
                            // selected lines
                            for (int i = ri.Top; i <= ri.Bottom; ++i)
                            {
                                DataRow dr = gdbSyms.GetDataRow(i);
                                if (dr != null && dr["Type"].ToString() == "GROUP")
                                {
                                    if (!GetCommonRoot(ref sRoot, string.Format("{0}", dr["FullName"].ToString())))
                                    {
                                        bGrouping = true;
                                        break;
                                    }
                                }
                                else if (dr != null && (int)dr["New"] == 0 && !GetCommonRoot(ref sRoot, dr["FullName"].ToString()))
                                {
                                    bGrouping = true;
                                    break;
                                }
                            }

                            if (bGrouping)
                            {
                                break;
                            }
                        }
                    }
                }
            }

            // selected
            ArrayList symbols = new ArrayList();
            // Each format keeps its own list of group IDs or full names that have already been
            // written, so a symbol reached through several groups is written only once per format.
            // idxs stops rows of overlapping ranges from being processed twice.
            ArrayList sysVariables = new ArrayList();
            ArrayList text = new ArrayList();
            ArrayList tabs = new ArrayList();
            ArrayList old = new ArrayList();
            List<int> idxs = new List<int>();
            if (!gdbSyms.Selections.Ranges.ActiveRange.IsEmpty)
            {
                Syncfusion.Windows.Forms.Grid.GridRangeInfoList ar = gdbSyms.Selections.Ranges;
                foreach (Syncfusion.Windows.Forms.Grid.GridRangeInfo ri in ar)
                {
                    if(ri.IsRows)
                    {
                        // flag first
                        bRet = true;

                        // selected lines
                        for(int i = ri.Top; i <= ri.Bottom; ++i)
                        {
                            if (!idxs.Contains(i))
                            {
                                idxs.Add(i);
                                DataRow dr = gdbSyms.GetDataRow(i);
                                // Rows whose New is not 0 are not written.
                                if (dr != null && (int)dr["New"] == 0)
                                {
                                    if (dr["Type"].ToString() == "GROUP")
                                    {
                                        // Internals are always 3.3 style with relative fullnames starting w/o root
                                        sbRect.Append(GroupToClipboard(dr, sRoot, ref symbols, SEClipboardFormats.Group));
                                        sbInternal.Append(GroupToClipboard(dr, sRoot, ref sysVariables, SEClipboardFormats.Internal));
                                        sb.Append(GroupToClipboard(dr, sRoot, ref text, SEClipboardFormats.Text));
                                        sbAll.Append(GroupToClipboard(dr, sRoot, ref tabs, SEClipboardFormats.Tab));
                                        sbGroupData.Append(GroupToClipboard(dr, sRoot, ref old, SEClipboardFormats.OldFormat));
                                    }
                                    else
                                    {
                                        // write symbols
                                        if (!sysVariables.Contains(dr["FullName"].ToString()))
                                        {
                                            // A symbol is skipped in a format when an earlier
                                            // group expansion has already written it to that
                                            // format.
                                            sbInternal.Append(SymbolToClipboard(dr, true, sRoot, SEClipboardFormats.Internal));
                                        }

                                        if (!text.Contains(dr["FullName"].ToString()))
                                        {
                                            sb.Append(SymbolToClipboard(dr, true, sRoot, SEClipboardFormats.Text));
                                        }

                                        if (!tabs.Contains(dr["FullName"].ToString()))
                                        {
                                            sbAll.Append(SymbolToClipboard(dr, true, sRoot, SEClipboardFormats.Tab));
                                        }

                                        if (!old.Contains(dr["FullName"].ToString()))
                                        {
                                            sbGroupData.Append(SymbolToClipboard(dr, true, sRoot, SEClipboardFormats.OldFormat));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // WriteIT<CR> needs a dummy <LF>
            if (sbInternal.Length > 0)
            {
                // The internal and group strings both start with the owner file name on a line of
                // its own.
                sbInternal.Insert(0, m_Symbols.FOwner + "\n");
            }

            if (sbRect.Length > 0)
            {
                sbRect.Insert(0, m_Symbols.FOwner + "\n");
            }

            // An empty trim array trims white space, so the trailing line break after the last
            // name is dropped.
            p_sText = sb.ToString().TrimEnd(new Char[0]);
            p_sInternal = sbInternal.ToString();
            // The SaiaSE output comes from the OldFormat builder, SetText from the Tab builder,
            // and Group from the Group builder.
            p_sSaiaSE = sbGroupData.ToString();
            p_sSetText = sbAll.ToString();
            p_sGroup = sbRect.ToString();

            return bRet;
        }

		/// <summary>
        /// Converts a DataRow to a string based on the passed format
		/// </summary>
        /// <param name="dr">dataRow</param>
        /// <param name="p_format">string format</param>
		/// <returns>string in passed format</returns>
        private string GroupToClipboard(DataRow dr, string sRoot, ref ArrayList p_symbols, SEClipboardFormats p_format)
        {
            // Writes every non-deleted member of the group in the requested format. Direct symbols
            // come first, sorted by SortIndex, followed by subgroups, each expanded recursively.
            // In Group format only a header line per group is written, and no symbols.
            StringBuilder sb = new StringBuilder();
            string sFilter = string.Format("GroupID = {0}", dr["GrID"].ToString());
            ArrayList groups = new ArrayList();

            if(p_format == SEClipboardFormats.Group)
            {
                // add group
                p_symbols.Add(((int)dr["GrID"]));

                // write full name and id 
                sb.AppendFormat("{0}\t{1}\t{2}\t{3}\t{4}\n",
                    sRoot.Length > 0 ? dr["FullName"].ToString().Remove(0, sRoot.Length) : dr["FullName"].ToString(),
                    dr["GrID"],
                    p_symbols.Contains((int)dr["GroupID"]) ? 0 : 1,
                    dr["FullName"].ToString(),
                    gdbSyms.IsRowExpanded(dr));
            }

            // loop through tables
            foreach(DataTable dt in m_Tables)
            {
                // The first table other than "Table0" that has rows for this group is used, and
                // the loop stops after it.
                if(dt.TableName != "Table0")
                {
                    DataRow[] dra = dt.Select(sFilter, "SortIndex ASC");

                    // get rows
                    if(dra.Length > 0)
                    {
                        // filter out deleted infos
                        foreach(DataRow dr2 in dra)
                        {
                            if((int)dr2["New"] == 0)
                            {
                                // subgroup found
                                if(dr2["Type"].ToString() == "GROUP")
                                {
                                    groups.Add(dr2);
                                }
                                else
                                {
                                    if(p_format != SEClipboardFormats.Group && !p_symbols.Contains(dr2["FullName"].ToString()))
                                    {
                                        p_symbols.Add(dr2["FullName"].ToString());
                                        // Full names are written with the first sRoot.Length
                                        // characters removed. For example, root "A." turns "A.x"
                                        // into "x".
                                        sb.Append(SymbolToClipboard(dr2, true, sRoot, p_format));
                                    }
                                }
                            }
                        }

                        // append subgroups in classical recursive way
                        foreach(DataRow dr3 in groups)
                        {
                            // Subgroups share the same tracking list, so symbols already written
                            // by a parent or sibling are not repeated.
                            sb.Append(GroupToClipboard(dr3, sRoot, ref p_symbols, p_format));
                        }

                        // done
                        break;
                    }
                }
            }

            // return format
            return sb.ToString();
        }

		/// <summary>
        /// Converts a DataRow Symbol to a format
		/// </summary>
        /// <param name="p_dr">DataRow</param>
        /// <param name="p_bFullName">full-qualified name or short name</param>
        /// <param name="p_format">String format</param>
		/// <returns>string in specified format</returns>
		private string SymbolToClipboard(DataRow p_dr, bool p_bFullName, string sRoot, SEClipboardFormats p_format)
		{
			// The symbol is looked up again by ID, and an empty string is returned when the symbol
			// table has no such row.
			string sRet = "";
			string sFullName;
			DataRow drN = m_Symbols.SymbolTable.FindByID((int)p_dr["ID"]);
			if(drN != null)
			{
                // internal
				if(p_format == SEClipboardFormats.Internal)
				{
					StringBuilder sb = new StringBuilder();
					string sFilter = string.Format("SymbolID = {0}", p_dr["ID"].ToString());
					DataRow[] dra = m_Symbols.DBElementTable.Select(sFilter);
					foreach(DataRow dr in dra)
					{
						// Each element row of the symbol is written as
						// Name~Index~Comment~InitValue, followed by ÷, and all of them go into one
						// field.
						sb.AppendFormat("{0}~{1}~{2}~{3}÷", 
							dr["Name"].ToString(),
							dr["Index"].ToString(),
							dr["Comment"].ToString(),
							dr["InitValue"].ToString());
					}

                    string sInitValue = drN["InitValue"].ToString();
                    // Line feeds in the initial value become carriage returns, so the record stays
                    // on a single line ended by its own line feed.
                    sInitValue = sInitValue.Replace("\n", "\r");

                    sFullName = p_bFullName ? drN["FullName"].ToString() : drN["Name"].ToString();

                    // SETTEXT will fail on root members
                    if(p_bFullName && sFullName.Length >= sRoot.Length && sRoot.Length > 0)
                    {
                        // The first sRoot.Length characters are removed only when a root exists
                        // and the name is at least that long.
                        sFullName = sFullName.Remove(0, sRoot.Length);
                    }

					// Twelve tab-separated fields are written: the shortened name is second and
					// the unshortened full name is last.
					sRet = string.Format("{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}\t{7}\t{8}\t{9}\t{10}\t{11}\n", 
						drN["ID"].ToString(),
						sFullName,
						drN["Type"].ToString(),
						drN["Expression"].ToString(),
						drN["Comment"].ToString(),
						drN["ScopeID"].ToString(),
						drN["Tags"].ToString(),
						sInitValue,
						drN["Size"].ToString(),
						drN["TextFormat"].ToString(),
						sb,
                        drN["FullName"].ToString());
				}

                // SETTEXT
				else if(p_format == SEClipboardFormats.Text)
				{
                    // handles SYSTEM inits
                    if(drN["FullName"].ToString().Length > 0)
                    {
                        // Named symbols are written as their full name followed by CRLF.
                        sRet = string.Format("{0}\r\n", drN["FullName"].ToString());
                    }
                    // handles unnamed symbols like consts, initers
                    else
                    {
                        // Symbols without a name are written as their type and expression instead.
                        sRet = string.Format("{0}\t{1}\r\n", drN["Type"].ToString(), drN["Expression"].ToString());
					}
				}

                // Symbol Tab Format
				else if(p_format == SEClipboardFormats.Tab)
				{
					// ScopeID 1 is written as Public and 2 as External. Any other value is written
					// as Local.
					sRet = string.Format("{0}\t{1}\t{2}\t{3}\t{4}\t{5}\n", 
						drN["FullName"].ToString(),
						drN["Type"].ToString(),
						drN["Expression"].ToString(),
						drN["Comment"].ToString(),
						((int)drN["ScopeID"] == 1) ? "Public" : ((int)drN["ScopeID"] == 2) ? "External" : "Local",
						drN["Tags"].ToString());
				}

                // old PGX !!
				else if(p_format == SEClipboardFormats.OldFormat)
				{
					string sProject = m_Symbols.m_sProject;
					string sComponent = m_Symbols.FOwner;

                    // For owner files ending in .pcd or .pcx, in any letter case, the owner file
                    // becomes the project and the symbol's Source becomes the component, with ""
                    // when Source is DBNull.
                    if(string.Compare(Path.GetExtension(m_Symbols.FOwner), ".pcd", StringComparison.OrdinalIgnoreCase) == 0 ||
                       string.Compare(Path.GetExtension(m_Symbols.FOwner), ".pcx", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        sProject = sComponent;
                        sComponent = (drN["Source"] != DBNull.Value) ? (string)drN["Source"] : "";
                    }

					// The record is written as project, component and ID separated by tabs, then
					// full name, type and expression separated by spaces.
					sRet = string.Format("{2}\t{1}\t{0}\t{3} {4} {5}\n",
						drN["ID"].ToString(),
						sComponent,
						sProject,
						drN["FullName"].ToString(),
						drN["Type"].ToString(),
						drN["Expression"].ToString());
				}
			}

			return sRet;
		}
		#endregion
    }
}
