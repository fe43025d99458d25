/*
 * Shows each station of Program.Network as one row of an owner-drawn, twelve-column details list,
 * and passes the user's menu, key and mouse actions on those rows to Program.MainForm.
 * InitializeView fills the rows, sorts them by name and subscribes OnUpdateEvent to the main
 * form's update notifications; after that, single rows are added, refreshed or removed as stations
 * change. Each row's Tag holds its Network.Station, and the commands, the draw code and the
 * lookups all read station data back through that Tag, using the ColNum indices they share.
 * OnUpdateUI decides which commands are enabled, both for the main form's menus and for this
 * control's context menu, and DoCommand runs them. Copy puts the network file path followed by the
 * selected station paths on the clipboard in a private format, and Paste hands that list to
 * DoPasteStations.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Collections.Generic;

namespace ElveRo.PG5.SRIO
{
    /// <summary>
    /// User control responsible for rendering the network view
    /// </summary>
    public class NetworkView : UserControl, ISRIOView
    {
        /// <summary>
        /// Fixed pixel width of column 0, the owner-drawn button column. RestoreColumnWidths uses
        /// it as that column's default, and OnColumWidthChanging puts the column back to it
        /// whenever the user tries to drag it.
        /// </summary>
        protected const int buttonColumnWidth = 30;
        /// <summary>
        /// Directory of the network file, set by InitializeView. The Path column shows each
        /// station's file path relative to it, so it must be set before UpdateStation fills a row.
        /// </summary>
        protected string sDeviceDir;
        /// <summary>
        /// Stays false until InitializeView has filled the list. Until then the width and size
        /// handlers leave the Path column alone while the constructor is still setting widths.
        /// </summary>
        protected bool bInitialized;
        /// <summary>
        /// The subitem currently under the mouse, kept up to date by the mouse move, hover and
        /// leave handlers, and null when the mouse is over no subitem. DrawListViewItem uses it
        /// only to paint the hovered row's button cell light blue.
        /// </summary>
        private ListViewItem.ListViewSubItem m_selectedSubItem = null;
        
        /// <summary>
        /// Set by OnPaste for as long as DoPasteStations runs, so a second paste request during the
        /// copy is refused with a status bar message.
        /// </summary>
        protected bool bPasting = false;

        // Our container for disposing
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Context menu attached to listView1; OnContextMenuOpened sets each item's text and
        /// enabled state every time it opens.
        /// </summary>
        private ContextMenuStrip contextMenuStrip1;
        // Context menu items
        private ToolStripMenuItem idRIOProperties;
        private ToolStripMenuItem idDeviceConfigurator;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem idNewRIOStation;
        private ToolStripMenuItem idCloneRIOStation;
        private ToolStripMenuItem idCopy;
        private ToolStripMenuItem idPaste;
        private ToolStripMenuItem idDelete;
        private ToolStripSeparator toolStripSeparator3;
        /// <summary>
        /// Image list for buttons
        /// </summary>
        protected ImageList imageList1;                    

        /// <summary>
        /// List view control for device summary
        /// </summary>
        private ListViewDoubleBuffered listView1;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripMenuItem idMediaMapping;
        private ToolStripMenuItem idImportRIO;

        // The current sort column
        protected int sortColumn = -1;

        /// <summary>
        /// Clipboard Format for Copy/Paste
        /// </summary>
        protected string sClipboardFormat = "Lanverex:RIOStationClipboardFormat";

        /// <summary>
        /// Guard set while OnColumnWidthChanged resizes the Path column itself. That resize raises
        /// ColumnWidthChanged again and would otherwise re-enter the handler.
        /// </summary>
        protected bool bIgnoreColumnWidthChanged;

        /// <summary>
        /// Colors for drawing
        /// </summary>
        protected Pen m_GridPen;
        /// <summary>
        /// Brushes for owner-drawn cells. A selected row uses the system highlight while the list
        /// has focus and light sky blue otherwise, unselected rows use the window color, and the
        /// hovered button cell uses light blue.
        /// </summary>
        protected Brush m_SelectedRowBackColor = SystemBrushes.Highlight;
        protected Brush m_NormalBackColor      = SystemBrushes.Window;
        protected Brush m_GridColor            = Brushes.LightGray;
        protected Brush m_SelectedCellBackColor      = Brushes.LightBlue;
        protected Brush m_SelectedNotFocusedBackColor      = Brushes.LightSkyBlue;

        protected Font m_Font;
        protected Font m_BoldFont;

        /// <summary>
        /// Created in InitializeDrawing as single-line, left-aligned and trimmed with an ellipsis,
        /// so long cell text never wraps into the row below.
        /// </summary>
        protected StringFormat m_stringFormat;

        // The Constructor
        public NetworkView()
        {
            // InitializeComponent must run first because it creates listView1, the context menu
            // and the image list that the rest of the constructor uses. InitializeDrawing then
            // creates the fonts, pen and string format the DrawItem handler needs.
            InitializeComponent();
            InitializeDrawing();

            // Initialize the listview
            listView1.Columns.Add("");                       // no title
            // The order of columns here must match ColNum, which the comparer, UpdateStation and
            // the draw code index by: 0 button, 1 Name, 2 Adds, 3 Type, 4 Desc, 5 Program, 6
            // Clone, 7 Enable, 8 StationNumber, 9 StationID, 10 PeripheralID, 11 Path, twelve in
            // all.
            listView1.Columns.Add("RIO Name");               // idColName
            listView1.Columns.Add("IP Address");
            listView1.Columns.Add("RIO Type");               // idColType
            listView1.Columns.Add("Description");          // idColDesc          
            listView1.Columns.Add("Program");                // idColPrograms
            listView1.Columns.Add("Clone");
            listView1.Columns.Add("Enabled");
            listView1.Columns.Add("RIO #");                  // idRIONumber
            listView1.Columns.Add("RIO ID");                 // idRIOID
            listView1.Columns.Add("Diag ID");
            listView1.Columns.Add("Device File Path");       // idColPath                       

            // Initialize the context menu
            contextMenuStrip1.ImageList = imageList1;
            // Menu items are looked up by the Name strings set in InitializeComponent, and their
            // images by the key names given to imageList1 there, so both sets of names must stay
            // in step with these lookups.
            contextMenuStrip1.Items["idDeviceConfigurator"].Image = imageList1.Images["deviceConfigurator"];
            contextMenuStrip1.Items["idNewRIOStation"].Image = imageList1.Images["new"];
            contextMenuStrip1.Items["idCloneRIOStation"].Image = imageList1.Images["copy"];
            contextMenuStrip1.Items["idCopy"].Image = imageList1.Images["copy"];
            contextMenuStrip1.Items["idPaste"].Image = imageList1.Images["paste"];
            contextMenuStrip1.Items["idRIOProperties"].Image = imageList1.Images["properties"];

            // Widths come from saved settings or from defaults. Columns 11 (Path) and 6 (Clone)
            // are adjusted afterwards, so the Clone column is hidden at width 0 on every start,
            // whatever width was saved.
            RestoreColumnWidths();
            // RH column will autosize only when shrunk (-2 command only works on shrink)
            if (listView1.Columns[11].Width != 0)
            {
                // A width of -2 asks the list view to size the column to fill. A saved width of 0
                // is left as it is, so a hidden Path column stays hidden.
                listView1.Columns[11].Width = -2;  
            }
            listView1.Columns[6].Width = 0; // Clone
        }//NetworkView

        #region Initialize Public Methods
        /// <summary>
        /// Initialize view.
        /// This function initializes the list with items from the netview.
        /// </summary>
        public void InitializeView()
        {
            // Get the project directory
            sDeviceDir = Path.GetDirectoryName(Program.Network.FilePath);

            // Fill the list view with station summaries
            listView1.BeginUpdate();
            // Clearing first means that calling this again rebuilds all rows from
            // Program.Network.Stations rather than adding to them.
            listView1.Items.Clear();
            string sPath;
            string sDesc;
            foreach (Network.Station station in Program.Network.Stations)
            {
                ListViewItem item = listView1.Items.Add("");
                item.SubItems.Add(station.StationName);
                item.SubItems.Add(station.Address);
                item.SubItems.Add(station.DeviceType);
                // Only the first line of a multi-line description is shown: "Pump A\nhall 2"
                // becomes "Pump A". Text with no newline is used as it is.
                int i = station.Description.IndexOf('\n');
                sDesc = (i >= 0) ? station.Description.Substring(0, i) : station.Description;
                item.SubItems.Add(sDesc);
                // Subitems are appended in ColNum order. The "Yes"/"No" strings are what
                // ListViewItemComparer tests for in the Program and Clone columns.
                item.SubItems.Add((station.HasProgram) ? "Yes" : "No");
                item.SubItems.Add((station.IsClone) ? "Yes" : "No");
                item.SubItems.Add((station.IsEnabled) ? "Yes" : "No");
                item.SubItems.Add(station.StationNumber.ToString());
                item.SubItems.Add(station.StationID.ToString());
                item.SubItems.Add(Program.Network.GetPeripheralID(station.StationNumber));
                sPath = LanverexLib.GetRelativePath(sDeviceDir, station.FilePath);
                item.SubItems.Add(sPath);
                // The row's Tag holds the station itself. FindStationItem, the command handlers
                // and the draw code all cast it back, so every row needs one.
                item.Tag = station;
            }

            // Selects and focuses the row that is first before sorting; SortBy then scrolls to
            // wherever that focused row lands.
            if (Program.Network.Stations.Count > 0)
            {
                listView1.Focus();
                listView1.Items[0].Selected = true;
                listView1.Items[0].Focused = true;
            }

            // Sorts by RIO Name inside the same BeginUpdate/EndUpdate pair, so the unsorted order
            // is never painted.
            SortBy(1);

            listView1.EndUpdate();

            // Now, register for change notifications from the ObjectModel etc.
            Program.MainForm.m_OnUpdateEventHandler += new MainForm.UpdateEventHandler(OnUpdateEvent);

            // Set after the update handler has been subscribed above; from here on the column
            // width and size handlers re-fit the Path column.
            bInitialized = true;
        }
        #endregion

        #region Save/RestoreSettings
        /// <summary>
        /// Save the column widths.
        /// This function is called from the main form
        /// when the user is exiting the application.
        /// </summary>
        public void SaveColumnWidths()
        {
            // Writes every column width, the button and hidden columns included, as one
            // comma-separated string with no trailing comma, for example "30,133,92,...,500" for
            // twelve columns. RestoreColumnWidths expects exactly this format and entry count.
            StringBuilder sb = new StringBuilder(32);
            int i = 0;

            while (i < listView1.Columns.Count)
            {
                ColumnHeader column = listView1.Columns[i];
                sb.Append(column.Width.ToString());
                ++i;
                if (i < listView1.Columns.Count) sb.Append(',');
            }

            LanverexLib.WriteSettingsString(Program.sAppName, "Columns", "NetworkView", sb.ToString());
        }//SaveColumnWidths

        /// <summary>
        /// Returns the widths of every column except the button column, in column index order
        /// rather than display order. With twelve columns it returns eleven values, and element 0
        /// is the RIO Name column.
        /// </summary>
        public float[] GetColumnWidths()
        {
            int cols = listView1.Columns.Count - 1;
            float[] widths = new float[cols];

            for (int i = 0; i < cols; ++i)
            {
                ColumnHeader column = listView1.Columns[i + 1];
                widths[i] = column.Width;
            }
            return widths;
        }//GetColumnWidths
      
        /// <summary>
        /// Applies saved widths from the settings string, falling back to def_col_widths, which
        /// holds one default per ColNum column in column order.
        /// </summary>
        protected void RestoreColumnWidths()
        {
            char[] comma = { ',' };
            int[] def_col_widths = { buttonColumnWidth, 133, 92, 95, 150, 70, 60, 70, 60, 60, 60, 500, };
            string sWidths = LanverexLib.ReadSettingsString(Program.sAppName, "Columns", "NetworkView");

           // parse and validate the string
            string[] sWidthArray = sWidths.Split(comma);
            // A string that does not split into exactly one entry per column, for example one
            // saved with a different column count, is ignored as a whole, and every column gets
            // its default.
            if (sWidthArray.Length != listView1.Columns.Count)
            {
                // Set to defaults
                for (int i = 0; i < def_col_widths.Length; ++i)
                {
                    listView1.Columns[i].Width = def_col_widths[i];
                }
                return;
            }

            for (int i = 0; i < sWidthArray.Length; ++i)
            {
                int nWidth;
                // A single entry that is not an integer, or lies outside 0 to 3000, falls back to
                // that column's default alone: "30,abc,92,..." gives column 1 the default 133. A
                // width of 0 is accepted, which is how hidden columns come back hidden.
                if (int.TryParse(sWidthArray[i], out nWidth) == false || nWidth < 0 || nWidth > 3000)
                {
                    nWidth = def_col_widths[i];
                }
                listView1.Columns[i].Width = nWidth; 
            }
        }
        #endregion

        #region Sorting
        /// <summary>
        /// Sorts again by the current sort column. Rows appended later by UpdateStation stay at the
        /// end until this or another SortBy runs.
        /// </summary>
        public void Sort()
        {
            SortBy(sortColumn);
        }

        /// <summary>
        /// Event handler, called when the user clicks a column header in listview
        /// </summary>
        protected void OnColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Clicking the button column's header sorts by RIO Name instead, because column 0
            // holds no text.
            if (e.Column == 0) // No sorting for button
            {
                SortBy(1);
            }
            else SortBy(e.Column);           
        }//OnColumnClick

        /// <summary>
        /// Do sorting.
        /// This function handles sorting of the project list view.
        /// </summary>
        protected void SortBy(int column)

        {
            // Sorting is always ascending, so clicking the same header again sorts in the same
            // order and leaves its marker as it is. The sorted column's header text carries a "^ "
            // prefix, which is removed from every header that has it before it is added to the new
            // one.
            Cursor.Current = Cursors.WaitCursor;
            listView1.BeginUpdate();

            // If user selected a new column, remove the sort display from the previous column
            if (column != sortColumn)
            {
                string s;
                for (int i = 0; i < listView1.Columns.Count; ++i)
                {
                    s = listView1.Columns[i].Text;
                    if (s.Contains("^ "))
                    {
                        listView1.Columns[i].Text = s.Replace("^ ", "");
                    }
                }
                s = listView1.Columns[column].Text;
                listView1.Columns[column].Text = s.Insert(0, "^ ");
            }

            sortColumn = column;
            // Assigning a comparer makes the list view sort its rows at once. Clearing it straight
            // afterwards keeps that order, but rows added later are no longer sorted
            // automatically.
            listView1.ListViewItemSorter = new ListViewItemComparer(sortColumn);

            listView1.ListViewItemSorter = null;
            // Scrolls so that the focused row is still on screen at its new position.
            if (listView1.FocusedItem != null) listView1.EnsureVisible(listView1.FocusedItem.Index);

            listView1.EndUpdate();
            Cursor.Current = Cursors.Default;
        }//SortBy
        #endregion

        #region Listview Events
        /// <summary>
        /// A class to handle column sorting
        /// </summary>
        protected class ListViewItemComparer : IComparer
        {
            /// <summary>
            /// Index of the subitem compared, which is the same as the ColNum value.
            /// </summary>
            private int m_column;

            /// <summary>
            /// Without an argument the comparer sorts by the RIO Name column.
            /// </summary>
            public ListViewItemComparer()
            {
                m_column = (int)ColNum.Name;
            }

            public ListViewItemComparer(int column)
            {
                m_column = column;
            }

            /// <summary>
            /// Program and Clone cells compare as Yes before No, and equal values give 0. Every
            /// other column, Enabled included, is compared as text, with empty cells placed after
            /// non-empty ones in either argument order: "" against "A" returns 1, and "A" against
            /// "" returns -1.
            /// </summary>
            public int Compare(object a, object b)
            {
                string s1 = ((ListViewItem)a).SubItems[m_column].Text;
                string s2 = ((ListViewItem)b).SubItems[m_column].Text;
                if ((ColNum)m_column == ColNum.Clone || (ColNum)m_column == ColNum.Program) // Booleans get sorted Yes, No
                {
                    int v1 = (s1 == "Yes") ? 0 : 1;
                    int v2 = (s2 == "Yes") ? 0 : 1;
                    return v1 - v2;
                    
                }
                // We want empty strings to sort below anything else, in either order
                if (s1.Length == 0 && s2.Length != 0) return 1;
                if (s1.Length != 0 && s2.Length == 0) return -1;
                // Two non-empty cells, or two empty ones, go to Utils.OrdinalCompare. Columns that
                // hold numbers, such as RIO # and RIO ID, reach it as their text too.
                return Utils.OrdinalCompare(s1, s2);
            }
        }//ListViewItemComparer

        /// <summary>
        /// Event handler, called when the user presses Tab or Shift+Tab key in listView1
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // This is a hack to cause Tab and Shift+Tab commands to be seen by the list view window
            if ((keyData == Keys.Tab || keyData == (Keys.Tab | Keys.Shift)) && listView1.FocusedItem != null)
            {
                // Moves focus and selection one row down on Tab or one row up on Shift+Tab, and
                // stays put at the ends: Tab on the last of five rows keeps index 4. Returning
                // true consumes the key, so focus does not move to another control.
                int nSelectedIndex = listView1.FocusedItem.Index;
                if (keyData == Keys.Tab)
                {
                    if (nSelectedIndex < listView1.Items.Count - 1) nSelectedIndex++;
                }
                else
                {   // Shift+Tab
                    if (nSelectedIndex > 0) nSelectedIndex--;
                }
                // Clearing first leaves exactly one selected row, even after a multiple selection.
                listView1.SelectedItems.Clear();
                listView1.FocusedItem = listView1.Items[nSelectedIndex];
                listView1.EnsureVisible(nSelectedIndex);
                listView1.FocusedItem.Selected = true;
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }//ProcessCmdKey


        /// <summary>
        /// Event handler, called when the user presses a key in listView1
        /// </summary>
        protected void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Any key pressed in the list clears the status bar message, as a mouse press does in
            // OnMouseDown.
            Program.MainForm.StatusBarMessage(null, false);

            if (e.Control)
            {
                switch (e.KeyCode)
                {
                    // Ctrl+Left, Ctrl+Right and Ctrl+Separator leave the switch without being
                    // marked handled, so the list view's default handling still applies to them.
                    case Keys.Left:
                    case Keys.Right:
                    case Keys.Separator:
                        break;
                    case Keys.Up:
                    case Keys.Down:

                        // This is a hack to prevent ctrl-up/down from activating 
                        // the tab control in the main frame window
                        OnKeyDown(sender, new KeyEventArgs(e.KeyCode & ~Keys.Control));
                        e.Handled = true;
                        return;

                    case Keys.Home:
                        if (listView1.Items.Count > 0)
                        {
                            listView1.BeginUpdate();
                            // Without Shift, the first row replaces the selection. With Shift, the
                            // first row is added to the current selection rather than extending a
                            // range to it.
                            if (!e.Shift) listView1.SelectedItems.Clear();

                            ListViewItem itemH = listView1.Items[0];
                            itemH.Selected = true;
                            itemH.Focused = true;
                            listView1.EnsureVisible(itemH.Index);

                            listView1.EndUpdate();
                        }
                        e.Handled = true;
                        return;

                    case Keys.End:
                        if (listView1.Items.Count > 0)
                        {
                            listView1.BeginUpdate();
                            // Same as Ctrl+Home, for the last row.
                            if (!e.Shift) listView1.SelectedItems.Clear();

                            ListViewItem itemE = listView1.Items[listView1.Items.Count - 1];
                            itemE.Selected = true;
                            itemE.Focused = true;
                            listView1.EnsureVisible(itemE.Index);
                            listView1.EndUpdate();
                        }
                        e.Handled = true;
                        return;

                    case Keys.Add:
                    case Keys.Subtract:  // ignore zoom 
                        e.Handled = true;
                        return;

                    case Keys.G: // Goto Media Mapping: Mono hands a context menu's shortcut keys to no control.
                        OnMediaMapping(sender, e);
                        e.Handled = true;
                        return;

                    // Ctrl+A is handled here as well as through DoCommand's idSelectAll.
                    case Keys.A:
                        OnSelectAll(sender, e);
                        e.Handled = true;
                        return;
                } //switch
            }

            // Alt+Enter opens RIO Properties for the focused row, the same key combination as the
            // context menu item's shortcut.
            if (e.Alt && e.KeyCode == Keys.Return)
            {
                OnStationProperties(sender, e);
                e.Handled = true;
            }

        }//OnKeyDown

        private void OnMouseDown(object sender, MouseEventArgs e)
        {
            // Pressing a mouse button in the list clears any status bar message.
            Program.MainForm.StatusBarMessage(null, false);

        }
        private void OnMouseUp(object sender, MouseEventArgs e)
        {
            // A release that does not land on a row's subitem, such as on empty space below the
            // rows, selects the focused row again so that it stays highlighted.
            ListViewHitTestInfo info = listView1.HitTest(e.Location);

            if (info == null || info.Item == null || info.SubItem == null)
            {
                if (listView1.FocusedItem != null)
                {
                    listView1.FocusedItem.Selected = true;
                }
                return;
            }
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            // Record the subitem that's under the mouse
            ListViewHitTestInfo listViewInfo = listView1.HitTest(e.Location);
            // Invalidating both the old and the new subitem bounds makes DrawListViewItem repaint
            // the hover highlight in the button cell as the mouse moves between rows.
            if (listViewInfo != null && listViewInfo.SubItem != null)
            {
                if (m_selectedSubItem != null) listView1.Invalidate(m_selectedSubItem.Bounds);
                m_selectedSubItem = listViewInfo.SubItem;
                listView1.Invalidate(m_selectedSubItem.Bounds);
            }
            else
            {
                if (m_selectedSubItem != null) listView1.Invalidate(m_selectedSubItem.Bounds);
                m_selectedSubItem = null;
            }
        }

        private void OnMouseLeave(object sender, EventArgs e)
        {
            // Invalidate the previously tracked row
            if (m_selectedSubItem != null) listView1.Invalidate(m_selectedSubItem.Bounds);
            m_selectedSubItem = null;
        }

        private void OnItemMouseHover(object sender, ListViewItemMouseHoverEventArgs e)
        {
            ListViewItem item = e.Item;

            // Get cursor pos relative to listView1 
            Point p = Control.MousePosition;          // Get mouse position relative to the screen
            // Converting against this control rather than listView1 gives the same point, because
            // listView1 is docked to fill this control from (0, 0).
            p = this.PointToClient(p);                // Get mouse position relative to the form

            ListViewHitTestInfo info = listView1.HitTest(p);

            if (info != null && info.SubItem != null)
            {
                if (m_selectedSubItem != null) listView1.Invalidate(m_selectedSubItem.Bounds);
                m_selectedSubItem = info.SubItem;
                listView1.Invalidate(m_selectedSubItem.Bounds);
                return;
            }

            // Invalidate the previously tracked row
            if (m_selectedSubItem != null) listView1.Invalidate(m_selectedSubItem.Bounds);
            m_selectedSubItem = null;

        }

        // When you double-click on a row, the Device Configurator
        // is opened, the same as selecting the context menu command.
        protected void OnDoubleClick(object sender, EventArgs e)
        {            
            OnDeviceConfigurator(sender, e);
        }
        #endregion   
        #region MainFrame Menu Support
        /// <summary>
        /// Tests wether a user cvommand is valid
        /// </summary>
        /// <param name="sID">A string identifying the specific command for this window</param>
        /// <returns>true if the command is accepted and processed; otherwise false.</returns>
        public bool OnUpdateUI(string sID, ref string sText, ref bool bEnabled, ref bool bChecked)
        {
            // Returns true when sID is a command this view knows, after setting its text and
            // enabled state. Unknown ids return false with sText left as it was, so context menu
            // items whose names match no case, such as idNewRIOStation, keep whatever text and
            // Enabled state they already had.
            bEnabled = false;
            bChecked = false;

            bool bBuilding = PG5Messaging.SPMIsBuilding();
            // This locks out most of the network view menu commands during a build.
            // It does not include Device Configurator or the button commands
            // so the user can still get to Device Configurator to view COMMREGs.

            bool bRW = !Program.Network.IsReadOnly;
            // bRW depends only on the network. bEnabledRW also becomes false when the focused
            // station is read-only, and only Delete depends on it.
            bool bEnabledRW = bRW;
            if (listView1.FocusedItem != null)
            {
                Network.Station sel_stn = (Network.Station)listView1.FocusedItem.Tag;
                if (sel_stn.IsReadOnly) bEnabledRW = false;
            }

            bool bSelection = (listView1.SelectedItems.Count > 0);

            switch (sID)
            {
                case "idCut":
                    sText = "Cu&t";
                    bEnabled = false;
                    break;
                case "idCopy":
                    sText = "&Copy RIO";
                    bEnabled = bSelection;
                    break;
                case "idPaste":
                    sText = "&Paste RIO";
                    // Paste is offered only while the clipboard holds data in this view's own
                    // format, as written by OnCopy, and the network is writable.
                    bEnabled = System.Windows.Forms.Clipboard.ContainsData(sClipboardFormat) && bRW;
                    break;
                case "idDelete":
                    sText = "D&elete RIO...";
                    bEnabled = bSelection && bEnabledRW;
                    break;
                case "idCloneStation":
                    // Cloning needs exactly one selected row.
                    bEnabled = (listView1.SelectedItems.Count == 1) && bRW;
                    break;
                case "idRIOProperties":
                case "idStationProperties":
                case "idDeviceConfigurator":
                case "idMediaMapping":
                    bEnabled = (listView1.FocusedItem != null);
                    break;
                case "idSelectAll":
                    bEnabled = (listView1.Items.Count > 0);
                    break;
                case "idRenumberIPAddresses":
                    bEnabled = listView1.Items.Count > 0 && bRW;
                    break;
                case "idImportRIO":
                    bEnabled = bRW;
                    break;
                default:
                    // Separators count as known ids and are reported enabled.
                    if (sID.StartsWith("toolStripSeparator")) bEnabled = true;
                    else return false;
                    break;
            }
            // Applied after the switch, so during a build every command except Device Configurator
            // is disabled, whatever its case decided.
            if (bBuilding && sID != "idDeviceConfigurator") bEnabled = false;
            return true;
        }//OnUpdateUI

        /// <summary>
        /// Execute a command.
        /// </summary>
        /// <param name="sID"></param>
        /// <returns></returns>
        public bool DoCommand(string sID)
        {
            // Runs a main form command on this view, with this control as the sender. It returns
            // false for any id it does not run, including idCut, idMediaMapping and
            // idRIOProperties, which OnUpdateUI does recognise.
            switch (sID)
            {
                case "idPaste": OnPaste(this, EventArgs.Empty); break;
                case "idCopy": OnCopy(this, EventArgs.Empty); break;
                case "idDelete": OnDeleteStations(this, EventArgs.Empty); break;
                case "idCloneStation": OnCloneStation(this, EventArgs.Empty); break;
                case "idRenumberIPAddresses": OnRenumberIPAddresses(this, EventArgs.Empty); break;    
                case "idDeviceConfigurator": OnDeviceConfigurator(this, EventArgs.Empty); break;
                case "idStationProperties": OnStationProperties(this, EventArgs.Empty); break;
                case "idSelectAll": OnSelectAll(this, EventArgs.Empty); break;
                case "idImportRIO": OnImportRIO(this, EventArgs.Empty); break;
                default: return false;
            }
            return true;
        }//DoCommand

        /// <summary>
        /// Event Handler - Select all stations
        /// </summary>
        protected void OnSelectAll(object sender, EventArgs e)
        {
            foreach (ListViewItem item in listView1.Items)
            {
                item.Selected = true;
            }
        }
        #endregion
        #region Context Menu Commands
        /// <summary>
        /// Event Handler - Context Menu - Station Properties
        /// </summary>
        protected void OnStationProperties(object sender, EventArgs e)
        {
            // Acts on the focused row, not on the whole selection, and does nothing when no row is
            // focused; the Device Configurator handler below works the same way.
            if (listView1.FocusedItem == null) return;

            Network.Station station = (Network.Station)listView1.FocusedItem.Tag;
            Program.MainForm.StationProperties(station);
        }//OnStationProperties 

        /// <summary>
        /// Event Handler - Context Menu - Device Configurator
        /// </summary>
        protected void OnDeviceConfigurator(object sender, EventArgs e)
        {
            if (listView1.FocusedItem == null) return;

            Network.Station sel_station = (Network.Station)listView1.FocusedItem.Tag;
            Program.MainForm.DeviceConfigurator(sel_station);
        }//OnDeviceConfigurator

        /// <summary>
        /// Event Handler - Context Menu - New Station
        /// </summary>
        protected void OnNewStation(object sender, EventArgs e)
        {
            Program.MainForm.NewStation();
        }

        /// <summary>
        /// Event Handler - Context Menu - CloneStation  (NYI)
        /// </summary>
        protected void OnCloneStation(object sender, EventArgs e)
        {
            Program.MainForm.Error("Cloning is not implemented.");
        }//OnCloneStation


        /// <summary>
        /// Event Handler - Context Menu - Delete Station(s)
        /// </summary>
        protected void OnDeleteStations(object sender, EventArgs e)
        {
            // Check each selected station is not read-only
            if (listView1.SelectedItems.Count < 1) return;
            // OnUpdateUI already disables Delete for a read-only network, so reaching this point
            // is reported through Program.Bug.
            if (Program.Network.IsReadOnly) { Program.Bug(); return; }

            // Deletion is all or nothing. The first read-only station found is scrolled into view
            // and named in an error box, and the delete stops before any station is removed.
            foreach (ListViewItem listItem in listView1.SelectedItems)
            {
                Network.Station station = (listItem.Tag as Network.Station);
                if (station == null) { Program.Bug(); return; }
                if (station.IsReadOnly)
                {
                    listItem.EnsureVisible();
                    string s = string.Format("Cannot delete read only RIO:\n{0}", station.StationName);
                    MessageBox.Show(Program.MainForm, s, "Delete RIO", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }

            // Build a list of selected station numbers and pass to Delete
            {
                // The list holds each selected station's StationID, and MainForm.DeleteStations
                // receives all of them in one call.
                List<int> stationNumbers = new List<int>(listView1.SelectedItems.Count);

                
                foreach (ListViewItem item in listView1.SelectedItems)
                {
                    Network.Station station = item.Tag as Network.Station;
                    stationNumbers.Add(station.StationID);
                }
                Program.MainForm.DeleteStations(stationNumbers, false);
            }
        }//OnDeleteStations

        /// <summary>
        /// Event Handler - Context Menu - Reorder addresses for selected stations from top down.
        /// </summary>
        public void OnRenumberIPAddresses(object sender, EventArgs e)
        {
            // Renumbering needs at least two selected rows in a visible view. With one row or
            // none, or when the view was hidden and is switched to first, the user gets the
            // instructions box instead and nothing is renumbered.
            bool bReport = (listView1.SelectedItems.Count <= 1);

            if (!this.Visible) // if on media mapping view, then switch to here
            {
                Program.MainForm.OnViewNetworkWindow(sender, e);
                bReport = true;
            }
                      
            if (bReport)
            {
                MessageBox.Show(Program.MainForm,
                        "Please select two or more RIOs for renumbering in the Network view."
                        + "\nTo change the IP address of a single RIO use 'RIO Properties'"
                        + " or the Device Configurator."
                        + "\n\nTip: Ctrl+A selects them all, or use Shift+arrow"
                        + " or Shift+click to select a range, or Ctrl+click to select individual RIOs.",
                        "Renumber IP Addresses", MessageBoxButtons.OK, MessageBoxIcon.Information);
                Focus();
                return;
            }

            // Build a list of selected station numbers and pass to Renumber
            List<int> stationNumbers = new List<int>(listView1.SelectedItems.Count);
            // Collects the StationID of each selected row; a row without a station stops the
            // command through Program.Bug.
            foreach (ListViewItem item in listView1.SelectedItems)
            {
                Network.Station station = item.Tag as Network.Station;
                if (station == null) { Program.Bug(); return; }
                stationNumbers.Add(station.StationID);
            }

            Program.MainForm.RenumberIPAddresses(stationNumbers);
        }

        // Context menu entry to Import another RIO project
        private void OnImportRIO(object sender, EventArgs e)
        {
            Program.MainForm.OnImportRIO(sender, e);
        }
        #endregion
        #region Copy/Paste Stations - Support Functions
        /// <summary>
        /// Event Handler - Context Menu - Copy to Clipboard
        /// </summary>
        protected void OnCopy(object sender, EventArgs e)
        {
            // Copy selected station paths
            List<string> list = GetSelectedStationPaths();
            // Nothing is placed on the clipboard when no row is selected or a row lacks its
            // station. Otherwise the previous clipboard content is cleared and the path list is
            // stored under sClipboardFormat.
            if (list == null) return;
            Clipboard.Clear();
            Clipboard.SetData(sClipboardFormat, list);
        }

        protected List<string> GetSelectedStationPaths()
        {
            // Returns null when nothing is selected. Element 0 is the network file path, followed
            // by the station file paths, so three selected rows give four strings; OnPaste and
            // DoPasteStations rely on that first entry.
            if (listView1.SelectedItems.Count == 0) return null;

            // Build a list of paths
            List<string> list = new List<string>();
            list.Add(Program.Network.FilePath);
            foreach (ListViewItem item in listView1.SelectedItems)
            {
                Network.Station station = (Network.Station)item.Tag;
                if (station == null) { Program.Bug(); return null; }
                list.Add(station.FilePath);
            }
            return list;
        }


        /// <summary>
        /// Event Handler - Context Menu - Paste from Clipboard
        /// </summary>
        protected void OnPaste(object sender, EventArgs e)
        {
            // Check user is not still waiting on a report etc
            if (!Program.MainForm.IsSPMOpen() || Program.MainForm.IsDeviceConfiguratorOpen()) return;

            // Pasting happens only while IsSPMOpen is true and the Device Configurator is closed.
            // The list read back holds the source network path followed by station paths, and
            // because OnUpdateUI enables Paste only when this format is present, a null result
            // goes to Program.Bug.
            List<string> list = System.Windows.Forms.Clipboard.GetData(sClipboardFormat) as List<string>;
            if (list == null)
            {
                Program.Bug();  // already checked
                return;
            }

            // The first entry is the source network path, not a station, so it is subtracted. With
            // 10 existing stations and a list of 4 strings, 13 stations would exist after the
            // paste, and that total is checked against Network.MaxStations.
            int nNum = Program.Network.Stations.Count + list.Count - 1;
            if (nNum > Network.MaxStations)
            {
                string sErr = string.Format("Cannot paste {0} RIO(s). The maximum number of RIOs is {1}.", list.Count, Network.MaxStations);
                Program.MainForm.Error(sErr);
                return;
            }

            // Refuses to start while an earlier paste is still copying.
            if (bPasting)
            {
                Program.MainForm.StatusBarMessage("Error: Paste already in progress", true);
                return;
            }

            bPasting = true;

            // Wraps the path list in an Action, the object DoPasteStations expects as its
            // parameter; the flag is cleared once that synchronous call returns.
            SRIO.Action action = new SRIO.Action();
            action.Command = Action.Commands.PasteStation;
            action.Param1 = list;
            DoPasteStations(action);
            bPasting = false;
        }//OnPaste

        /// <summary>
        /// Paste operation
        /// </summary>
        public bool DoPasteStations(object a)
        {
            // Expects an Action whose Param1 is the clipboard path list. It returns false only
            // when that list is missing or empty, and true otherwise, including after a user abort
            // or a copy error.
            Action action = (Action)a;
            List<string> list = action.Param1 as List<string>;
            if (list == null || list.Count < 1) return false;

            // Remove the project name from the list
            string sProjectPath = list[0];
            // Removing the project path changes the list in place, so afterwards Param1 holds only
            // station paths.
            list.RemoveAt(0);

            ProgressForm progressForm = null;

            // A progress dialog appears only when more than two stations are pasted; one or two
            // are copied under a wait cursor instead.
            if (list.Count > 2)
            {
                progressForm = new ProgressForm(Program.MainForm);
                progressForm.Title = "Copying RIOs";
                progressForm.Maximum = list.Count;
            }
            else
            {
                Program.MainForm.Cursor = Cursors.WaitCursor;
            }
            Program.MainForm.Enabled = false;  // so user can't do anything silly like resize net if still busy in 4 part

            // copy them
            bool bUserAbort = false;
            bool bError = false;
            int i = 0;
            // Copies one station at a time from the source project. The loop stops at the first
            // path that the user cancels in the progress dialog or that CopyStation fails on,
            // leaving i at that path.
            for (; i < list.Count; ++i)
            {
                string sPath = list[i];
                if (progressForm != null)
                {
                    progressForm.Text2 = Path.GetFileNameWithoutExtension(sPath);
                    bUserAbort = !progressForm.DoProgress(i);
                    if (bUserAbort) break; // aborted by user
                }

                bError = !Program.MainForm.CopyStation(sProjectPath, sPath);
                if (bError) break; // aborted on error
            }
            if (bError || bUserAbort)
            {
                // Trims the list to the paths copied before the stop: five paths with a failure at
                // i = 2 leave the first two. A full run ends with i equal to Count and trims
                // nothing.
                if (i < list.Count) list.RemoveRange(i, list.Count - i);
            }

            // The network is validated after every run, aborted or not, so stations copied before
            // a stop are still checked.
            Program.MainForm.ValidateNetwork();

            if (progressForm != null && !bUserAbort && !bError)
            {
                progressForm.Text2 = "Copy Successful";
                progressForm.Wait(1500); // allow user to see the dialog
            }

            // The main form is enabled again before the progress dialog is closed or the cursor is
            // restored.
            Program.MainForm.Enabled = true;

            if (progressForm != null)
            {
                progressForm.Close();
            }
            else
            {
                Program.MainForm.Cursor = Cursors.Default;
            }

            return true;
        }//DoPasteStations

        /// <summary>
        /// Undo Paste operation
        /// </summary>
        protected bool UndoPasteStations(object a)
        {
            return false;
        }//UndoPasteStations

        #endregion
        #region Context Menu Event Handlers
        /// <summary>
        /// Event Handler - Context Menu Opening
        /// Update the context menu.
        /// </summary>
        protected void OnContextMenuOpened(object sender, EventArgs e)
        {
            string sText = null;
            bool bEnabled = false;
            bool bChecked = false;

            // Each item's Name is passed to OnUpdateUI as a command id, so the names set in
            // InitializeComponent double as the ids that OnUpdateUI switches on. The outputs are
            // reset for each item so that one item's result cannot carry over to the next.
            foreach (ToolStripItem item in contextMenuStrip1.Items)
            {
                sText = null;
                bEnabled = false;
                bChecked = false;
                if (OnUpdateUI(item.Name, ref sText, ref bEnabled, ref bChecked))
                {
                    if (sText != null) item.Text = sText;  // change Paste to reflect Cut vs Copy
                    item.Enabled = bEnabled;
                }
            }
        }
        #endregion
        #region ObjectModelTree Update Events
        protected void OnUpdateEvent(object sender, UpdateEventArgs e)
        {
            ListViewItem found = null;
                       
            // The change is applied inside one BeginUpdate/EndUpdate pair. Whichever row ends up
            // in found is selected, focused and scrolled into view at the end.
            listView1.BeginUpdate();
            switch (e.Type)
            {
                case UpdateEventArgs.EventType.ModifyStation:
                case UpdateEventArgs.EventType.RenameStation:
                    // Station properties or configuration changed
                    found = FindStationItem(e.StationID);
                    if (found != null)
                    {
                        UpdateStation(found, e.StationID);
                        UpdateStationNumbersAndIDs();
                    }
                    break;
                case UpdateEventArgs.EventType.AddStation:
                    // A new station's row is appended at the end without sorting and becomes the
                    // only selected row.
                    listView1.SelectedItems.Clear();
                    found = UpdateStation(null, e.StationID);  
                    UpdateStationNumbersAndIDs();
                    break;
                case UpdateEventArgs.EventType.SelectStation:
                    // SelectStation changes nothing but the selection.
                    listView1.SelectedItems.Clear();
                    found = FindStationItem(e.StationID);
                    break;
                case UpdateEventArgs.EventType.DeleteStation:
                    {
                        listView1.SelectedItems.Clear();
                        ListViewItem deleted = FindStationItem(e.StationID);
                        if (deleted != null)
                        {
                            // After the row is removed, the list view's focused row, if there is
                            // one, is selected again so that one row stays highlighted.
                            listView1.Items.Remove(deleted);
                            UpdateStationNumbersAndIDs();
                            if (listView1.FocusedItem != null) listView1.FocusedItem.Selected = true;
                        }
                    }
                    break;
                case UpdateEventArgs.EventType.DeviceConfigChanged:
                    {
                        // Only a station that still exists in the network is refreshed, and this
                        // case does not move the selection.
                        Network.Station st = Program.Network.FindStationID(e.StationID);
                        if (st != null)
                        {
                            ListViewItem changed = FindStationItem(e.StationID);
                            if (changed != null) UpdateStation(changed, e.StationID);
                        }
                    }
                    break;
                default:
                    break;
            }

            if (found != null)
            {
                found.Selected = true;
                found.Focused = true;
                listView1.EnsureVisible(found.Index);
            }

            listView1.EndUpdate();



        }//OnUpdateEvent

       
        /// <summary>
        /// Fills a row from the station's current data in Program.Network, creating and appending a
        /// new row when item is null. It returns the row, or null after Program.Bug when the id is
        /// unknown.
        /// </summary>
        protected ListViewItem UpdateStation(ListViewItem item, int stationID)
        {
            Network.Station station = Program.Network.FindStationID(stationID);
            if (station == null)
            {
                Program.Bug();
                return null;
            }
            if (item == null)
            {
                // New Station
                item = listView1.Items.Add("");
                // A new row gets ColNum.Count - 1 = 11 empty subitems after its own first cell, so
                // all twelve column indices exist before they are written below.
                for (int i = 1; i < (int)ColNum.Count; ++i)
                {
                    item.SubItems.Add("");
                }
            }

            item.SubItems[(int)ColNum.Name].Text = station.StationName;
            item.SubItems[(int)ColNum.Adds].Text = station.Address;
            item.SubItems[(int)ColNum.Type].Text = station.DeviceType;

            string sDesc = "";   
            // A null or empty description gives an empty cell; otherwise only the first line is
            // kept, as in InitializeView.
            if (!string.IsNullOrEmpty(station.Description))
            {
                int i = station.Description.IndexOf('\n');
                sDesc = (i >= 0) ? station.Description.Substring(0, i) : station.Description;
            } // first line only
            item.SubItems[(int)ColNum.Desc].Text = sDesc;
            item.SubItems[(int)ColNum.Clone].Text = station.IsClone ? "Yes" : "No";
            item.SubItems[(int)ColNum.Program].Text = station.HasProgram ? "Yes" : "No";
            item.SubItems[(int)ColNum.Enable].Text = station.IsEnabled ? "Yes" : "No";
            item.SubItems[(int)ColNum.StationNumber].Text = station.StationNumber.ToString();
            item.SubItems[(int)ColNum.StationID].Text = station.StationID.ToString();
            item.SubItems[(int)ColNum.PeripheralID].Text = Program.Network.GetPeripheralID(station.StationNumber);
            item.SubItems[(int)ColNum.Path].Text = LanverexLib.GetRelativePath(sDeviceDir, station.FilePath);

            item.Tag = station;
            return item;
        }//UpdateStation

        /// <summary>
        /// Rewrites only the RIO #, RIO ID and Diag ID cells of every row from its station. The
        /// cast requires each row's Tag to hold a Network.Station.
        /// </summary>
        public void UpdateStationNumbersAndIDs()
        {
            listView1.BeginUpdate();

            foreach (ListViewItem item in listView1.Items)
            {
                Network.Station station = (Network.Station)item.Tag;
                item.SubItems[(int)ColNum.StationNumber].Text = station.StationNumber.ToString();
                item.SubItems[(int)ColNum.StationID].Text = station.StationID.ToString();
                item.SubItems[(int)ColNum.PeripheralID].Text = Program.Network.GetPeripheralID(station.StationNumber);
            }
            listView1.EndUpdate();
        }//UpdateStationNumbersAndIDs
        #endregion
        /// <summary>
        /// Cancels any drag of the button column and keeps it at buttonColumnWidth; other columns
        /// resize freely.
        /// </summary>
        private void OnColumWidthChanging(object sender, ColumnWidthChangingEventArgs e)
        {
            // prevent button column changing
            if (e.ColumnIndex == 0)
            {
                this.Cursor = Cursors.Default;
                e.NewWidth = buttonColumnWidth;
                e.Cancel = true;
            }             
         }
        
        /// <summary>
        /// Columns may be reordered, but nothing may be moved out of or into display position 0, so
        /// the button column stays first.
        /// </summary>
        private void OnColumnReordered(object sender, ColumnReorderedEventArgs e)
        { 
            // prevent button column movement
            if (e.OldDisplayIndex == 0 || e.NewDisplayIndex == 0) e.Cancel = true;
        }


        /// <summary>
        /// Once the view is initialized, any column resize re-fits the Path column with width -2
        /// unless it is hidden at width 0. The count check makes sure index 11 exists, and the flag
        /// stops the resize this causes from running the handler again.
        /// </summary>
        protected void OnColumnWidthChanged(object sender, ColumnWidthChangedEventArgs e)
        {
            if (!bInitialized || bIgnoreColumnWidthChanged) return;
            if (listView1.Columns.Count == (int)ColNum.Count)
            {
                // If the column width was changed, this turns off 
                // auto-resizing so the path column doesn't get resized
                bIgnoreColumnWidthChanged = true;   // prevent recursion
                ColumnHeader column = listView1.Columns[(int)ColNum.Path];
                if (column.Width > 0) column.Width = -2;
                bIgnoreColumnWidthChanged = false;
            }
        }

        /// <summary>
        /// Re-fits the Path column whenever the list view changes size, with the same guards as
        /// OnColumnWidthChanged.
        /// </summary>
        protected void OnSizeChanged(object sender, EventArgs e)
        {
            if (bInitialized && listView1.Columns.Count == (int)ColNum.Count)
            {
                ColumnHeader column = listView1.Columns[(int)ColNum.Path];
                if (column.Width != 0) column.Width = -2;
            }
        }
        /// <summary>
        /// Creates the drawing objects every owner-drawn cell uses; it runs once from the
        /// constructor. The grid pen takes m_GridColor, which its field initializer has already set
        /// before the constructor body runs.
        /// </summary>
        protected void InitializeDrawing()
        {
            m_Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            m_BoldFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
          
            m_stringFormat = new StringFormat();
            m_stringFormat.FormatFlags = StringFormatFlags.NoWrap;
            m_stringFormat.Trimming = StringTrimming.EllipsisCharacter;
            m_stringFormat.Alignment = StringAlignment.Near;

            m_GridPen = new Pen(m_GridColor);  
        }

        #region DrawListViewItem Methods
        /// <summary>
        /// Column indices shared by the constructor's column order, UpdateStation, the comparer and
        /// the draw code. Count equals twelve, the number of columns, and is not itself a column.
        /// </summary>
        public enum ColNum
        {
            Button = 0,
            Name = 1,
            Adds = 2,
            Type,
            Desc,
            Program,
            Clone,
            Enable,
            StationNumber,
            StationID,
            PeripheralID,
            Path,
            Count  // no. elements in listview
        }

        /// <summary>
        /// Column headers keep the system's own drawing.
        /// </summary>
        protected void DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
        {
            e.DrawDefault = true;
        }

        /// <summary>
        /// Paints a whole row in one call. For each subitem it fills the background, draws either
        /// the button face for column 0 or the text, and adds light gray grid lines. The button
        /// cell is light blue under the mouse; otherwise it is a white-to-blue vertical gradient on
        /// selected rows and white-to-light-gray on the rest.
        /// </summary>
        protected void DrawListViewItem(object sender, DrawListViewItemEventArgs e)
        {
            ListViewItem item = e.Item;
            Network.Station station = (Network.Station)item.Tag;
            Rectangle r = item.Bounds;

            for (int i = 0; i < item.SubItems.Count; ++i)
            {
                ListViewItem.ListViewSubItem subItem = item.SubItems[i];
                // bDraw is true only for the subitem recorded under the mouse, and only the button
                // column uses it.
                bool bDraw = (m_selectedSubItem != null && subItem.Equals(m_selectedSubItem));
               
                if (i == (int)ColNum.Button)
                {
                    // Draw sub-item background

                    int nColWidth = listView1.Columns[(int)ColNum.Button].Width;
                    
                    // The width comes from the column header because the first subitem's bounds
                    // span the whole row. The hover fill is one pixel shorter than the cell so
                    // that the bottom grid line shows.
                    if (bDraw)
                    {
                        Rectangle r1 = subItem.Bounds;
                        Rectangle r2 = new Rectangle(r1.X, subItem.Bounds.Y, nColWidth, subItem.Bounds.Height - 1);  
                        e.Graphics.FillRectangle(m_SelectedCellBackColor, r2);
                    }
                    else // not selected
                    {
                        Rectangle r1 = subItem.Bounds;                        
                        Rectangle r2 = new Rectangle(r1.X, subItem.Bounds.Y + 1, nColWidth, subItem.Bounds.Height - 2);

                        Brush b;
                        if (item.Selected)
                        {
                            // A new gradient brush sized to the cell is built for each paint and
                            // disposed right after the fill.
                            b = new System.Drawing.Drawing2D.LinearGradientBrush(r2, Color.White, Color.DodgerBlue, System.Drawing.Drawing2D.LinearGradientMode.Vertical);
                        }
                        else
                        {
                            b = new System.Drawing.Drawing2D.LinearGradientBrush(r2, Color.White, Color.LightGray, System.Drawing.Drawing2D.LinearGradientMode.Vertical);
                        }
                        
                        e.Graphics.FillRectangle(b, r2);
                        b.Dispose();
                    }

                    // The focused row shows image 25 from imageList1, drawn 4 pixels right and 1
                    // pixel down inside the button cell.
                    if (item.Focused)
                    {
                        // image 'focus selected'
                        imageList1.Draw(e.Graphics, subItem.Bounds.X + 4, subItem.Bounds.Y + 1, 25);
                    }

                    // Draw bottom line of subitem                 
                    e.Graphics.DrawLine(m_GridPen, r.X, r.Y + (r.Height - 1), r.X + r.Width, r.Y + (r.Height - 1));
                    // Draw vertical lines of subitem
                    e.Graphics.DrawLine(m_GridPen, r.X, r.Y, r.X, r.Y + (r.Height - 1));
                    // r is still item.Bounds here because column 0 is drawn first, so the bottom
                    // grid line above spans the full row, while these two vertical lines bound the
                    // button cell only.
                    e.Graphics.DrawLine(m_GridPen, r.X + nColWidth, r.Y, r.X + nColWidth, r.Y + (r.Height - 1));
                }
                else
                {
                    // Draw sub-item background

                    int nColWidth = subItem.Bounds.Width;
                    // The fill is inset by one pixel on the left and at the bottom, so it does not
                    // cover the row's bottom line drawn with column 0 or the previous cell's right
                    // edge.
                    Rectangle r1 = new Rectangle(subItem.Bounds.X + 1, subItem.Bounds.Y, nColWidth - 1, subItem.Bounds.Height - 1);  
                    
                    if (item.Selected)
                    {
                        // A selected row is shown in the system highlight only while the list has
                        // focus, and in light sky blue otherwise.
                        e.Graphics.FillRectangle((listView1.Focused) ? m_SelectedRowBackColor : m_SelectedNotFocusedBackColor, r1);
                    }
                    else
                    {
                        e.Graphics.FillRectangle(m_NormalBackColor, r1);
                    }

                    // Draw sub-item text
                    Brush textBrush;
                    // Each column has its own text color; the Program, Clone, Enabled, number and
                    // ID columns use black.
                    switch ((ColNum)i)
                    {
                        case ColNum.Name:
                            textBrush = Brushes.Blue;
                            break;
                        case ColNum.Adds:
                            textBrush = Brushes.DarkBlue;
                            break;
                        case ColNum.Type:
                            textBrush = Brushes.Brown;
                            break;
                        case ColNum.Desc:
                            textBrush = Brushes.Green;
                            break;
                        case ColNum.Path:
                            textBrush = Brushes.Blue;
                            break;
                        default:
                            textBrush = Brushes.Black;
                            break;
                    }

                    // Selected rows in a focused list get white text over the highlight,
                    // overriding the column colors.
                    if (item.Selected && listView1.Focused) textBrush = Brushes.White;

                    // The text starts 3 pixels in from the left and 2 pixels down from the filled
                    // area, and m_stringFormat trims it with an ellipsis.
                    Rectangle textRect = new Rectangle(r1.X + 3, r1.Y + 2, r1.Width - 3, r1.Height);
                    e.Graphics.DrawString(subItem.Text, m_Font, textBrush, textRect, m_stringFormat);

                    // From here on r holds this subitem's bounds, which its two vertical grid
                    // lines use.
                    r = subItem.Bounds;
              
                    // Draw vertical lines of subitem
                    e.Graphics.DrawLine(m_GridPen, r.X, r.Y, r.X, r.Y + (r.Height - 1));
                    e.Graphics.DrawLine(m_GridPen, r.X + r.Width, r.Y, r.X + r.Width, r.Y + (r.Height - 1));
                }
            }
        }
        #endregion

        /// <summary>
        /// Find a list view item matching some station ID.
        /// Search the listView1 ListViewItem collection for a Tag member that has this station ID.
        /// </summary>
        protected ListViewItem FindStationItem(int stationID)
        {
            // Searches the rows one by one by StationID and returns null when none matches. Each
            // row's Tag must hold a station, as InitializeView and UpdateStation set it.
            foreach (ListViewItem item in listView1.Items)
            {
                Network.Station station = (item.Tag as Network.Station);
                if (station.StationID == stationID)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Select the specified station in the list, if it's there.
        /// </summary>
        /// <param name="sPath">A complete file path to a station.</param>
        public Network.Station SelectStationFromPath(string sPath)
        {
            // Resolves the path through Program.Network first, then matches rows by StationID.
            // When a row matches, it becomes the only selection, is focused and scrolled into
            // view, and its station is returned; otherwise the result is null and the selection is
            // unchanged.
            Network.Station s1 = Program.Network.FindStationPath(sPath);
            if (s1 != null)
            {
                foreach (ListViewItem item in listView1.Items)
                {
                    Network.Station s2 = item.Tag as Network.Station;
                    if (s1.StationID == s2.StationID)
                    {
                        listView1.SelectedItems.Clear();
                        item.Selected = true;
                        item.Focused = true;
                        listView1.EnsureVisible(item.Index);
                        return s2;
                    }
                }
            }
            return null;
        }

        private void OnMediaMapping(object sender, EventArgs e)
        {
            // Uses the focused row, and does nothing when there is no focused row or the row has
            // no station.
            if (listView1.FocusedItem == null) return;
            Network.Station station = listView1.FocusedItem.Tag as Network.Station;
            if (station == null) return;
            Program.MainForm.OnGotoMediaMapping(station);
        }

        #region HELP
        private void OnHelpRequested(object sender, HelpEventArgs hlpevent)
        {
            Program.MainForm.ShowHelp("NetworkView");
            // Marking the event handled stops it from bubbling up to parent controls'
            // HelpRequested handlers.
            hlpevent.Handled = true;
        }
        #endregion

        

        #region Component Designer Methods
  
        /// <summary>
        /// Required method to dispose of our container.  
        /// Implement our own Dispose behaviors here as well and
        /// don't forget calling base.Dispose()
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The container disposes the components registered with it in InitializeComponent,
                // the context menu and the image list. listView1 belongs to Controls and is
                // disposed by base.Dispose.
                if (components != null) components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the context menu, the image list and the owner-drawn list view, and connects
        /// every list view event to this class's handlers. The menu item names are the command ids
        /// OnUpdateUI checks, and the image keys are the names the constructor looks up, so
        /// renaming either one breaks that link.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NetworkView));
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.idDeviceConfigurator = new System.Windows.Forms.ToolStripMenuItem();
            this.idMediaMapping = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.idNewRIOStation = new System.Windows.Forms.ToolStripMenuItem();
            this.idCloneRIOStation = new System.Windows.Forms.ToolStripMenuItem();
            this.idImportRIO = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.idCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.idPaste = new System.Windows.Forms.ToolStripMenuItem();
            this.idDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.idRIOProperties = new System.Windows.Forms.ToolStripMenuItem();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.listView1 = new ListViewDoubleBuffered();         
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            //
            // contextMenuStrip1
            //
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.idDeviceConfigurator,
            this.idMediaMapping,
            this.toolStripSeparator4,
            this.idNewRIOStation,
            this.idCloneRIOStation,
            this.idImportRIO,
            this.toolStripSeparator3,
            this.idCopy,
            this.idPaste,
            this.idDelete,
            this.toolStripSeparator1,
            this.idRIOProperties});

            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(230, 242);
            this.contextMenuStrip1.Opened += new System.EventHandler(this.OnContextMenuOpened);
            //
            //idDeviceConfigurator
            //
            this.idDeviceConfigurator.Name = "idDeviceConfigurator";
            this.idDeviceConfigurator.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.D;
            this.idDeviceConfigurator.Size = new System.Drawing.Size(229, 22);
            this.idDeviceConfigurator.Text = "&Device Configurator";
            this.idDeviceConfigurator.Click += new System.EventHandler(this.OnDeviceConfigurator);
            //
            //idMediaMapping
            //
            this.idMediaMapping.Name = "idMediaMapping";
            this.idMediaMapping.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.G)));
            this.idMediaMapping.Size = new System.Drawing.Size(229, 22);
            this.idMediaMapping.Text = "&Goto Media Mapping";
            this.idMediaMapping.Click += new System.EventHandler(this.OnMediaMapping);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(226, 6);
            //
            //idNewRIOStation
            //
            this.idNewRIOStation.Name = "idNewRIOStation";
            this.idNewRIOStation.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.N;
            this.idNewRIOStation.Size = new System.Drawing.Size(229, 22);
            this.idNewRIOStation.Text = "&New RIO...";
            this.idNewRIOStation.Click += new System.EventHandler(this.OnNewStation);
            //
            //idCloneRIOStation
            //
            this.idCloneRIOStation.Name = "idCloneRIOStation";
            this.idCloneRIOStation.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O;
            this.idCloneRIOStation.Size = new System.Drawing.Size(229, 22);
            this.idCloneRIOStation.Text = "Cl&one RIO...";
            this.idCloneRIOStation.Click += new System.EventHandler(this.OnCloneStation);
            //
            // idImportRIO
            //
            this.idImportRIO.Name = "idImportRIO";
            this.idImportRIO.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.I)));
            this.idImportRIO.Size = new System.Drawing.Size(229, 22);
            this.idImportRIO.Text = "&Import RIO...";
            this.idImportRIO.Click += new System.EventHandler(this.OnImportRIO);
            //
            //toolStripSeparator3
            //
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(226, 6);
            //
            //idCopy
            //
            this.idCopy.Name = "idCopy";
            this.idCopy.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C;
            this.idCopy.Size = new System.Drawing.Size(229, 22);
            this.idCopy.Text = "&Copy RIOs";
            this.idCopy.Click += new System.EventHandler(this.OnCopy);
            //
            //idPaste
            //
            this.idPaste.Name = "idPaste";
            this.idPaste.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.V;
            this.idPaste.Size = new System.Drawing.Size(229, 22);
            this.idPaste.Text = "&Paste RIOs";
            this.idPaste.Click += new System.EventHandler(this.OnPaste);
            //
            //idDelete
            //
            this.idDelete.Name = "idDelete";
            this.idDelete.ShortcutKeys = System.Windows.Forms.Keys.Delete;
            this.idDelete.Size = new System.Drawing.Size(229, 22);
            this.idDelete.Text = "D&elete RIOs...";
            this.idDelete.Click += new System.EventHandler(this.OnDeleteStations);
            //
            // toolStripSeparator1
            //
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(226, 6);
            //
            //idRIOProperties
            //
            this.idRIOProperties.Name = "idRIOProperties";
            this.idRIOProperties.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.Return)));
            this.idRIOProperties.Size = new System.Drawing.Size(229, 22);
            this.idRIOProperties.Text = "&RIO Properties...";            
            this.idRIOProperties.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.idRIOProperties.Click += new System.EventHandler(this.OnStationProperties);
            //
            //imageList1
            //
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "new");
            this.imageList1.Images.SetKeyName(1, "open");
            this.imageList1.Images.SetKeyName(2, "save");
            this.imageList1.Images.SetKeyName(3, "saveAll");
            this.imageList1.Images.SetKeyName(4, "cut");
            this.imageList1.Images.SetKeyName(5, "copy");
            this.imageList1.Images.SetKeyName(6, "paste");
            this.imageList1.Images.SetKeyName(7, "");
            this.imageList1.Images.SetKeyName(8, "");
            this.imageList1.Images.SetKeyName(9, "");
            this.imageList1.Images.SetKeyName(10, "");
            this.imageList1.Images.SetKeyName(11, "undo");
            this.imageList1.Images.SetKeyName(12, "redo");
            this.imageList1.Images.SetKeyName(13, "");
            this.imageList1.Images.SetKeyName(14, "exclamation");
            this.imageList1.Images.SetKeyName(15, "");
            this.imageList1.Images.SetKeyName(16, "");
            this.imageList1.Images.SetKeyName(17, "");
            this.imageList1.Images.SetKeyName(18, "");
            this.imageList1.Images.SetKeyName(19, "deviceConfigurator");
            this.imageList1.Images.SetKeyName(20, "properties");
            this.imageList1.Images.SetKeyName(21, "messages");
            this.imageList1.Images.SetKeyName(22, "ChangeType.ico");
            this.imageList1.Images.SetKeyName(23, "ChangeDeviceType.ico");
            this.imageList1.Images.SetKeyName(24, "projectManager");
            this.imageList1.Images.SetKeyName(25, "Icon1.ico");
            //
            //listView1
            //
            this.listView1.AllowColumnReorder = true;
            this.listView1.ContextMenuStrip = this.contextMenuStrip1;            
            this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.listView1.FullRowSelect = true;
            this.listView1.Location = new System.Drawing.Point(0, 0);
            this.listView1.Name = "listView1";
            this.listView1.OwnerDraw = true;
            this.listView1.ShowItemToolTips = true;
            this.listView1.Size = new System.Drawing.Size(150, 150);
            this.listView1.TabIndex = 1;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            this.listView1.DrawColumnHeader += new System.Windows.Forms.DrawListViewColumnHeaderEventHandler(DrawColumnHeader);           
            this.listView1.DrawItem += new System.Windows.Forms.DrawListViewItemEventHandler(DrawListViewItem);
            this.listView1.ColumnWidthChanged += new ColumnWidthChangedEventHandler(OnColumnWidthChanged);
            this.listView1.ItemMouseHover += new ListViewItemMouseHoverEventHandler(OnItemMouseHover);
            this.listView1.SizeChanged += new EventHandler(OnSizeChanged);
            this.listView1.DoubleClick += new EventHandler(OnDoubleClick);
            this.listView1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnMouseUp);
            this.listView1.ColumnClick += new ColumnClickEventHandler(this.OnColumnClick);
            this.listView1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnMouseMove);
            this.listView1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
            this.listView1.ColumnReordered += new System.Windows.Forms.ColumnReorderedEventHandler(this.OnColumnReordered);
            this.listView1.ColumnWidthChanging += new ColumnWidthChangingEventHandler(this.OnColumWidthChanging);
            this.listView1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this.listView1.HelpRequested += new HelpEventHandler(this.OnHelpRequested);
            this.listView1.MouseLeave += new System.EventHandler(this.OnMouseLeave);
            //
            //NetworkView
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.listView1);
            this.Name = "NetworkView";
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);           
        }
        #endregion
    }//NetworkView
}//ElveRo.PG5.SRIO
