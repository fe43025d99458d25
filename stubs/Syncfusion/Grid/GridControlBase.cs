// Stand-in for the Syncfusion Windows Forms grid (not served: paid licence), over plain Windows Forms.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>
    /// The grid view: draws the cells that the derived grid supplies (row 0 the column headers, column 0
    /// the row headers), moves the current cell with mouse and keys, selects ranges and edits a cell
    /// in a text box or a combo box laid over it.
    /// </summary>
    public abstract class GridControlBase : Control, ISupportInitialize
    {
        public GridModel Model;
        public GridCurrentCell CurrentCell;
        public GridCellRendererCollection CellRenderers;
        public GridBaseStylesMap BaseStylesMap = new GridBaseStylesMap();
        public GridMouseControllerDispatcher MouseControllerDispatcher = new GridMouseControllerDispatcher();
        public GridStyleInfo TableStyle = new GridStyleInfo();
        public GridProperties Properties = new GridProperties();
        public GridViewLayout ViewLayout;
        public GridTextBoxControl EditBox;
        public ComboBox ComboBox;
        /// <summary>
        /// Every data row is drawn at this one height, and the header row at two pixels more (see
        /// HeaderHeight). With the default 18, a client area 200 pixels high shows (200 - 20) / 18
        /// = 10 rows. The Syncfusion grid instead lets each row, the header row included, have its
        /// own height.
        /// </summary>
        public int DefaultRowHeight = 18;
        public Color AlphaBlendSelectionColor = Color.FromArgb(64, SystemColors.Highlight);
        /// <summary>
        /// This class never reads these flags or the three on the next line, so setting them
        /// changes nothing here. The Syncfusion grid acts on them; for instance, with ThemesEnabled
        /// set it draws its parts with visual styles.
        /// </summary>
        public bool ThemesEnabled, SmartSizeBox, AllowResizeToFit, AllowDragSelectedCols, OptimizeInsertRemoveCells, UseListChangedEvent;
        public bool VerticalThumbTrack, HorizontalThumbTrack, TransparentBackground;
        /// <summary>
        /// This class never reads AutoScrolling. It only has a vertical scroll bar, and
        /// CellRectangle always starts column 0 at the left edge, so columns past the right edge
        /// are cut off and cannot be scrolled to. The Syncfusion grid scrolls horizontally as well.
        /// </summary>
        public ScrollBars AutoScrolling = ScrollBars.Both;
        /// <summary>
        /// This class never reads ShowCurrentCellBorderBehavior or BorderStyle. OnPaint draws the
        /// current cell's border whenever that cell is not being edited, and no border is drawn
        /// around the control. The Syncfusion grid honours both settings.
        /// </summary>
        public GridShowCurrentCellBorder ShowCurrentCellBorderBehavior = GridShowCurrentCellBorder.BorderAndByMouse;
        public GridSortBehavior SortBehavior = GridSortBehavior.DoubleClick;
        public BorderStyle BorderStyle = BorderStyle.Fixed3D;
        VScrollBar m_VScroll = new VScrollBar();
        int m_TopRow = 1, m_UpdateCount, m_LastMouseRow = -1, m_LastMouseCol = -1;
        bool m_bFreezePaint, m_bCellTipShown;
        ToolTip m_CellTip = new ToolTip();
        Timer m_CellTipTimer = new Timer { Interval = 500 };

        protected GridControlBase()
        {
            CellRenderers = new GridCellRendererCollection(this);
            Model = new GridModel(this);
            CurrentCell = new GridCurrentCell(this);
            ViewLayout = new GridViewLayout(this);
            EditBox = new GridTextBoxControl(this);
            ComboBox = new ComboBox { Visible = false, DropDownStyle = ComboBoxStyle.DropDownList };
            ComboBox.SelectionChangeCommitted += (s, e) => CurrentCell.EndEdit();
            ComboBox.KeyDown += (s, e) => { RaiseCurrentCellKeyDown(e); if (!e.Handled && e.KeyCode == Keys.Escape) CurrentCell.CancelEdit(); };
            foreach (Control c in new Control[] { EditBox, ComboBox })
            {
                c.GotFocus += (s, e) => { if (CurrentCellControlGotFocus != null) CurrentCellControlGotFocus(this, new ControlEventArgs((Control)s)); };
                c.LostFocus += (s, e) => { if (CurrentCellControlLostFocus != null) CurrentCellControlLostFocus(this, new ControlEventArgs((Control)s)); };
                Controls.Add(c);
            }
            m_CellTipTimer.Tick += (s, e) => ShowCellTip();
            m_VScroll.Dock = DockStyle.Right;
            m_VScroll.Scroll += (s, e) => TopRowIndex = e.NewValue + 1;
            Controls.Add(m_VScroll);
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.Selectable, true);
            BackColor = SystemColors.Window;
        }

        #region what the derived grid supplies
        public abstract int GetRowCount();
        public abstract int GetColCount();
        public abstract int NameToColIndex(string name);
        /// <summary>The style of a cell from the data (its text, value and the column's style).</summary>
        protected abstract GridStyleInfo GetStyleInfo(int row, int col);
        /// <summary>Writes a value into a cell; cancelled() tells, after CellsChanged, whether the change is to be reverted.</summary>
        protected abstract void SetCellValue(int row, int col, object value, Func<bool> cancelled);
        protected virtual void OnRowHeaderButtonClick(int row) { }
        protected virtual void OnColumnHeaderClick(int col) { }
        protected virtual int GetRowLevel(int row) { return 0; }
        #endregion

        public GridModelSelections Selections { get { return Model.Selections; } }
        public GridControllerOptions ControllerOptions { get { return Model.Options.ControllerOptions; } set { Model.Options.ControllerOptions = value; } }
        public GridStyleInfo this[int row, int col] { get { return GetViewStyleInfo(row, col); } }

        /// <summary>The style as drawn: the data's style, changed by QueryCellInfo and PrepareViewStyleInfo.</summary>
        public GridStyleInfo GetViewStyleInfo(int row, int col)
        {
            GridStyleInfo style = GetStyleInfo(row, col);
            style.CellIdentity = new GridCellIdentity(row, col);
            if (row == 0 || col == 0)
            {
                style.BackColor = SystemColors.Control;
                style.ReadOnly = true;
                if (row == 0 && col > 0) { GridStyleInfo header = BaseStylesMap["Column Header"].StyleInfo; style.HorizontalAlignment = header.HorizontalAlignment; style.Trimming = header.Trimming; }
                return style;
            }
            Model.RaiseQueryCellInfo(new GridQueryCellInfoEventArgs(row, col, style));
            if (PrepareViewStyleInfo != null) PrepareViewStyleInfo(this, new GridPrepareViewStyleInfoEventArgs(row, col, style));
            return style;
        }

        /// <summary>Sets a cell from text, as typing it would (for paste).</summary>
        public void SetCellText(int row, int col, string text)
        {
            if (row < 1 || col < 1 || row > Model.RowCount || col > Model.ColCount) return;
            GridStyleInfo style = GetViewStyleInfo(row, col);
            if (!style.ReadOnly) CommitCellText(row, col, text, () => false);
        }

        internal void CommitCellText(int row, int col, string text, Func<bool> cancelled)
        {
            GridStyleInfo style = GetViewStyleInfo(row, col);
            if (text == style.Text) return;
            GridCellsChangingEventArgs changing = new GridCellsChangingEventArgs(GridRangeInfo.Cell(row, col));
            Model.RaiseCellsChanging(changing);
            if (changing.Cancel) return;
            SetCellValue(row, col, style.ParseValue(text), cancelled);
            Invalidate();
        }

        #region painting and layout
        public bool FreezePaint { get { return m_bFreezePaint; } set { m_bFreezePaint = value; if (!value) Invalidate(); } }
        public void BeginUpdate() { m_UpdateCount++; }
        /// <summary>
        /// The invalidate argument is ignored here: the whole control is repainted once the update
        /// count falls back to zero, whatever is passed. The Syncfusion grid uses this flag to
        /// choose whether to repaint at that point.
        /// </summary>
        public void EndUpdate(bool invalidate) { EndUpdate(); }
        public void EndUpdate() { if (m_UpdateCount > 0) m_UpdateCount--; if (m_UpdateCount == 0) Invalidate(); }
        /// <summary>
        /// These three methods ignore the range, and emptyCache too, and repaint the whole control.
        /// The Syncfusion grid refreshes just the given range, and with emptyCache it also drops
        /// the cell styles it has cached for that range.
        /// </summary>
        public void RefreshRange(GridRangeInfo range) { Invalidate(); }
        public void RefreshRange(GridRangeInfo range, bool emptyCache) { Invalidate(); }
        public void InvalidateRange(GridRangeInfo range) { Invalidate(); }
        public int HeaderHeight { get { return DefaultRowHeight + 2; } }
        public int VisibleRowCount { get { return Math.Max(1, (ClientSize.Height - HeaderHeight) / DefaultRowHeight); } }

        public int TopRowIndex
        {
            get { return m_TopRow; }
            set { m_TopRow = Math.Max(1, Math.Min(value, Math.Max(1, Model.RowCount - VisibleRowCount + 1))); UpdateScrollBar(); Invalidate(); }
        }

        /// <summary>
        /// Only the row is brought into view and col is ignored, because this stub has no
        /// horizontal scrolling. A row above the top is made the top row; a row below the last
        /// visible one becomes the bottom row. The Syncfusion grid also scrolls sideways to bring
        /// the column into view.
        /// </summary>
        public bool ScrollCellInView(int row, int col)
        {
            if (row < 1) return false;
            if (row < m_TopRow) TopRowIndex = row;
            else if (row >= m_TopRow + VisibleRowCount) TopRowIndex = row - VisibleRowCount + 1;
            return true;
        }

        void UpdateScrollBar()
        {
            int max = Math.Max(0, Model.RowCount - 1);
            bool visible = Model.RowCount > VisibleRowCount;
            if (m_VScroll.Visible != visible) { m_VScroll.Visible = visible; if (ScrollbarsVisibleChanged != null) ScrollbarsVisibleChanged(this, EventArgs.Empty); }
            m_VScroll.Maximum = max; m_VScroll.LargeChange = VisibleRowCount;
            m_VScroll.Value = Math.Min(max, m_TopRow - 1);
        }

        public int ColWidth(int col) { return Model.Cols.Hidden[col] ? 0 : Model.ColWidths[col]; }

        public Rectangle CellRectangle(int row, int col)
        {
            int x = 0;
            for (int c = 0; c < col; c++) x += ColWidth(c);
            int y = row == 0 ? 0 : HeaderHeight + (row - m_TopRow) * DefaultRowHeight;
            return new Rectangle(x, y, ColWidth(col), row == 0 ? HeaderHeight : DefaultRowHeight);
        }

        public bool PointToRowCol(Point pt, out int row, out int col) { return PointToRowCol(pt, out row, out col, -1); }
        public bool PointToRowCol(Point pt, out int row, out int col, int allowOutside)
        {
            row = pt.Y < HeaderHeight ? 0 : m_TopRow + (pt.Y - HeaderHeight) / DefaultRowHeight;
            col = -1;
            int x = 0;
            for (int c = 0; c <= Model.ColCount; c++)
            {
                x += ColWidth(c);
                if (pt.X < x) { col = c; break; }
            }
            bool inside = row <= Model.RowCount && col > -1;
            if (!inside && allowOutside != -1) { row = Math.Min(row, Model.RowCount); if (col == -1) col = Model.ColCount; }
            return inside;
        }

        protected override void OnResize(EventArgs e) { base.OnResize(e); UpdateScrollBar(); Invalidate(); }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (m_bFreezePaint || m_UpdateCount > 0) return;
            Graphics g = e.Graphics;
            g.Clear(Properties.BackgroundColor);
            UpdateScrollBar();
            int last = Math.Min(Model.RowCount, m_TopRow + VisibleRowCount);
            PaintRow(g, 0);
            for (int r = m_TopRow; r <= last; r++) PaintRow(g, r);
            if (CurrentCell.HasCurrentCell && CurrentCell.RowIndex >= m_TopRow && CurrentCell.RowIndex <= last && !CurrentCell.IsEditing)
            {
                Rectangle rc = CellRectangle(CurrentCell.RowIndex, CurrentCell.ColIndex);
                using (Pen pen = new Pen(Color.Black, 2)) g.DrawRectangle(pen, rc.X + 1, rc.Y + 1, rc.Width - 2, rc.Height - 2);
            }
        }

        void PaintRow(Graphics g, int row)
        {
            bool selected = row > 0 && (Selections.Ranges.AnyRangeIntersects(GridRangeInfo.Row(row)));
            for (int col = 0; col <= Model.ColCount; col++)
            {
                Rectangle rc = CellRectangle(row, col);
                if (rc.Width <= 0) continue;
                GridStyleInfo style = GetViewStyleInfo(row, col);
                Color back = style.BackColor.IsEmpty ? BackColor : style.BackColor;
                using (Brush b = new SolidBrush(back)) g.FillRectangle(b, rc);
                if (selected && col > 0 && Selections.Ranges.AnyRangeIntersects(GridRangeInfo.Cell(row, col)))
                    using (Brush b = new SolidBrush(AlphaBlendSelectionColor)) g.FillRectangle(b, rc);
                if (col == 0 && row > 0) DrawExpander(g, row, rc);
                Rectangle text = new Rectangle(rc.X + style.TextMargins.Left + (col == 2 ? GetRowLevel(row) * 12 : 0), rc.Y, rc.Width - style.TextMargins.Left - style.TextMargins.Right, rc.Height);
                if (style.ImageList != null && style.ImageIndex > -1 && style.ImageIndex < style.ImageList.Images.Count)
                {
                    g.DrawImage(style.ImageList.Images[style.ImageIndex], text.X, text.Y + 1, 16, 16);
                    text.X += 18; text.Width -= 18;
                }
                if (style.ShowButtons == GridShowButtons.Show && (style.CellType == "ComboBox" || style.CellType == "EllipsisText") && row > 0)
                {
                    Rectangle button = ButtonRectangle(rc);
                    ControlPaint.DrawButton(g, button, ButtonState.Normal);
                    if (style.CellType == "EllipsisText") TextRenderer.DrawText(g, "...", Font, button, Color.Black);
                    else ControlPaint.DrawComboButton(g, button, ButtonState.Flat);
                    text.Width -= button.Width;
                }
                GridDrawCellDisplayTextEventArgs draw = new GridDrawCellDisplayTextEventArgs(g, style.Text, text, style, row, col);
                if (DrawCellDisplayText != null && row > 0 && col > 0) DrawCellDisplayText(this, draw);
                if (!draw.Cancel)
                {
                    Font font = style.GdipFont;
                    GridStaticCellRenderer.DrawText(g, style.Text, font, text, style, style.TextColor);
                    font.Dispose();
                }
                g.DrawRectangle(SystemPens.ControlLight, rc.X, rc.Y, rc.Width - 1, rc.Height - 1);
                if (CellDrawn != null) CellDrawn(this, new GridDrawCellEventArgs(g, rc, style, row, col));
            }
        }

        static Rectangle ButtonRectangle(Rectangle cell) { return new Rectangle(cell.Right - 17, cell.Y + 1, 16, cell.Height - 2); }

        protected virtual void DrawExpander(Graphics g, int row, Rectangle rc) { }
        #endregion

        #region mouse
        bool Dispatch(Func<IMouseController, bool> call)
        {
            foreach (IMouseController c in MouseControllerDispatcher) if (call(c)) return true;
            return false;
        }

        /// <summary>The grid selects and moves the current cell first; its MouseDown event follows.</summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            MouseDownInCells(e);
            base.OnMouseDown(e);
        }

        void MouseDownInCells(MouseEventArgs e)
        {
            if (Dispatch(c => c.MouseDown(e))) return;
            int row, col;
            if (!PointToRowCol(e.Location, out row, out col)) return;
            if (row == 0)
            {
                if (col > 0 && SortBehavior != GridSortBehavior.None && e.Button == MouseButtons.Left && e.Clicks == (SortBehavior == GridSortBehavior.SingleClick ? 1 : 2)) OnColumnHeaderClick(col);
                return;
            }
            if (col == 0)
            {
                if (e.X < 14) { OnRowHeaderButtonClick(row); return; }
                if ((Model.Options.SelectCellsMouseButtonsMask & e.Button) != 0) SelectRows(row, (ModifierKeys & Keys.Shift) != 0, (ModifierKeys & Keys.Control) != 0);
                return;
            }
            GridCellClickEventArgs click = new GridCellClickEventArgs(row, col, e);
            if (CellClick != null) CellClick(this, click);
            if (click.Cancel) return;
            bool wasCurrent = row == CurrentCell.RowIndex && col == CurrentCell.ColIndex;
            if ((Model.Options.SelectCellsMouseButtonsMask & e.Button) != 0)
            {
                if ((ModifierKeys & Keys.Shift) != 0 && CurrentCell.HasCurrentCell) { SelectRange(GridRangeInfo.Cells(CurrentCell.RowIndex, CurrentCell.ColIndex, row, col), GridRangeInfo.Cell(row, col), false); return; }
                if ((ModifierKeys & Keys.Control) == 0) Selections.Clear();
            }
            if (!CurrentCell.MoveTo(row, col, GridSetCurrentCellOptions.ScrollInView)) return;
            GridStyleInfo style = GetViewStyleInfo(row, col);
            if (e.Button == MouseButtons.Left && style.ShowButtons == GridShowButtons.Show && ButtonRectangle(CellRectangle(row, col)).Contains(e.Location))
            {
                if (style.CellType == "ComboBox") { if (CurrentCell.BeginEdit()) ComboBox.DroppedDown = true; }
                else if (CellButtonClicked != null) CellButtonClicked(this, new GridCellButtonClickedEventArgs(row, col, 0));
                return;
            }
            if (e.Button == MouseButtons.Left && (wasCurrent || (Model.Options.ActivateCurrentCellBehavior & (GridCellActivateAction.ClickOnCell | GridCellActivateAction.SetCurrent)) != 0 && (Model.Options.ActivateCurrentCellBehavior & GridCellActivateAction.ClickOnCellWhenNotCurrent) == 0))
                CurrentCell.BeginEdit();
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            int row, col;
            if (!PointToRowCol(e.Location, out row, out col) || row < 1 || col < 1) return;
            GridCellClickEventArgs click = new GridCellClickEventArgs(row, col, e);
            if (CellDoubleClick != null) CellDoubleClick(this, click);
            if (!click.Cancel && !CurrentCell.IsEditing) CurrentCell.BeginEdit();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (Dispatch(c => c.MouseMove(e))) return;
            int row, col;
            if (PointToRowCol(e.Location, out row, out col) && (row != m_LastMouseRow || col != m_LastMouseCol))
            {
                m_LastMouseRow = row; m_LastMouseCol = col;
                HideCellTip();
                if (CellMouseHover != null) CellMouseHover(this, new GridCellMouseEventArgs(row, col, e));
            }
            if (!m_bCellTipShown) { m_CellTipTimer.Stop(); m_CellTipTimer.Start(); }
        }

        protected override void OnMouseLeave(EventArgs e) { HideCellTip(); base.OnMouseLeave(e); }

        protected override void Dispose(bool disposing) { if (disposing) { m_CellTipTimer.Dispose(); m_CellTip.Dispose(); } base.Dispose(disposing); }

        void HideCellTip() { m_CellTipTimer.Stop(); m_CellTip.Hide(this); m_bCellTipShown = false; }

        /// <summary>Shows the tip text of the cell that the pointer has rested on for half a second.</summary>
        void ShowCellTip()
        {
            m_CellTipTimer.Stop();
            int row, col;
            Point p = PointToClient(Cursor.Position);
            string tip = PointToRowCol(p, out row, out col) ? this[row, col].CellTipText : "";
            if (!string.IsNullOrEmpty(tip)) { m_CellTip.Show(tip, this, p.X, p.Y + 20); m_bCellTipShown = true; }
        }

        protected override void OnMouseUp(MouseEventArgs e) { Dispatch(c => c.MouseUp(e)); base.OnMouseUp(e); }

        protected override void OnMouseWheel(MouseEventArgs e) { base.OnMouseWheel(e); TopRowIndex -= e.Delta / 40; }

        /// <summary>Selects whole rows from the current row (shift) or adds them (control), as a click on a row header does.</summary>
        public void SelectRows(int row, bool shift, bool control)
        {
            int from = shift && CurrentCell.RowIndex > 0 ? CurrentCell.RowIndex : row;
            SelectRange(GridRangeInfo.Rows(from, row), GridRangeInfo.Row(row), control);
        }

        void SelectRange(GridRangeInfo range, GridRangeInfo click, bool add)
        {
            GridSelectionChangingEventArgs e = new GridSelectionChangingEventArgs(range, click, GridSelectionReason.MouseDown);
            Model.RaiseSelectionChanging(e);
            if (e.Cancel) return;
            if (!add) Selections.Ranges.Clear();
            Selections.Ranges.Add(range);
            Model.RaiseSelectionChanged(new GridSelectionChangedEventArgs(range, GridSelectionReason.MouseDown));
        }
        #endregion

        #region keys and editing
        protected override bool IsInputKey(Keys keyData) { return (keyData & Keys.KeyCode) >= Keys.PageUp && (keyData & Keys.KeyCode) <= Keys.Down || base.IsInputKey(keyData); }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled) return;
            RaiseCurrentCellKeyDown(e);
            if (e.Handled) return;
            int row = CurrentCell.RowIndex, col = CurrentCell.ColIndex;
            switch (e.KeyCode)
            {
                case Keys.Up: row--; break;
                case Keys.Down: row++; break;
                case Keys.Left: col--; break;
                case Keys.Right: col++; break;
                case Keys.PageUp: row -= VisibleRowCount; break;
                case Keys.PageDown: row += VisibleRowCount; break;
                case Keys.Home: col = 1; if (e.Control) row = 1; break;
                case Keys.End: col = Model.ColCount; if (e.Control) row = Model.RowCount; break;
                case Keys.F2: CurrentCell.BeginEdit(); e.Handled = true; return;
                default: return;
            }
            e.Handled = true;
            while (col > 1 && col < Model.ColCount && ColWidth(col) == 0) col += e.KeyCode == Keys.Left ? -1 : 1;
            int from = CurrentCell.RowIndex;
            if (CurrentCell.MoveTo(Math.Max(1, row), Math.Max(1, col), GridSetCurrentCellOptions.ScrollInView))
            {
                if (e.Shift) SelectRange(GridRangeInfo.Rows(from, CurrentCell.RowIndex), GridRangeInfo.Row(CurrentCell.RowIndex), false);
                else Selections.Clear();
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (e.Handled || char.IsControl(e.KeyChar) || CurrentCell.IsEditing) return;
            RaiseCurrentCellKeyPress(e);
            if (e.Handled) return;
            // a key typed on a drop-down cell starts its editing, with the list closed
            if (GetViewStyleInfo(CurrentCell.RowIndex, CurrentCell.ColIndex).CellType == "ComboBox") { CurrentCell.BeginEdit(); return; }
            if (CurrentCell.BeginEdit())
            {
                EditBox.Text = e.KeyChar.ToString();
                EditBox.SelectionStart = 1;
                e.Handled = true;
            }
        }

        /// <summary>Keys of the cell's text box: Enter and Tab take the text in and move on, Escape drops it.</summary>
        internal bool ProcessEditKey(Control control, ref Message msg, Keys keyData)
        {
            GridCurrentCellControlKeyMessageEventArgs e = new GridCurrentCellControlKeyMessageEventArgs(msg, keyData);
            if (CurrentCellControlKeyMessage != null) CurrentCellControlKeyMessage(this, e);
            if (e.Handled) return !e.Result;
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Escape: CurrentCell.CancelEdit(); Focus(); return true;
                case Keys.Enter:
                case Keys.Tab:
                case Keys.Up:
                case Keys.Down:
                    Keys key = keyData & Keys.KeyCode;
                    int row = CurrentCell.RowIndex, col = CurrentCell.ColIndex;
                    CurrentCell.EndEdit();
                    Focus();
                    if (key == Keys.Tab) col++;
                    else if (key == Keys.Up) row--;
                    else if (key == Keys.Down || Model.Options.EnterKeyBehavior == GridDirectionType.Down) row++;
                    CurrentCell.MoveTo(Math.Max(1, Math.Min(row, Model.RowCount)), Math.Min(col, Model.ColCount), GridSetCurrentCellOptions.ScrollInView);
                    return true;
            }
            return false;
        }

        internal void ShowEditControl(Control control, GridStyleInfo style, int row, int col)
        {
            ScrollCellInView(row, col);
            Rectangle rc = CellRectangle(row, col);
            if (control == ComboBox)
            {
                ComboBox.Items.Clear();
                ComboBox.Items.AddRange(style.GetChoices());
                ComboBox.SelectedItem = style.Text;
                if (CurrentCellShowingDropDown != null) CurrentCellShowingDropDown(this, new GridCurrentCellShowingDropDownEventArgs(new Size(rc.Width, 200)));
            }
            else control.Text = style.Text;
            control.Font = Font;
            // a text cell's button stays beside the edit box, to be clicked while editing
            if (control == EditBox && style.ShowButtons == GridShowButtons.Show && style.CellType == "EllipsisText") rc.Width -= ButtonRectangle(rc).Width + 1;
            control.Bounds = new Rectangle(rc.X + 1, rc.Y + 1, Math.Max(20, rc.Width - 2), rc.Height - 2);
            control.Visible = true;
            control.Focus();
            if (control == EditBox) EditBox.SelectAll();
        }

        internal void HideEditControl(Control control)
        {
            bool focused = control.Focused;
            control.Visible = false;
            if (control == ComboBox && CurrentCellCloseDropDown != null) CurrentCellCloseDropDown(this, new PopupClosedEventArgs(PopupCloseType.Done));
            if (focused) Focus();
            Invalidate();
        }
        #endregion

        #region events
        public event GridCellButtonClickedEventHandler CellButtonClicked;
        public event GridCellClickEventHandler CellClick;
        public event GridCellClickEventHandler CellDoubleClick;
        public event GridDrawCellEventHandler CellDrawn;
        public event GridCellMouseEventHandler CellMouseHover;
        public event GridCurrentCellActivatingEventHandler CurrentCellActivating;
        public event PopupClosedEventHandler CurrentCellCloseDropDown;
        public event ControlEventHandler CurrentCellControlGotFocus;
        public event ControlEventHandler CurrentCellControlLostFocus;
        public event GridCurrentCellControlKeyMessageEventHandler CurrentCellControlKeyMessage;
        public event KeyEventHandler CurrentCellKeyDown;
        public event KeyPressEventHandler CurrentCellKeyPress;
        public event GridCurrentCellMoveFailedEventHandler CurrentCellMoveFailed;
        public event GridCurrentCellMovedEventHandler CurrentCellMoved;
        public event GridCurrentCellMovingEventHandler CurrentCellMoving;
        public event GridCurrentCellShowingDropDownEventHandler CurrentCellShowingDropDown;
        public event CancelEventHandler CurrentCellStartEditing;
        public event EventHandler CurrentCellEditingComplete;
        public event EventHandler Deactivated;
        public event GridDrawCellDisplayTextEventHandler DrawCellDisplayText;
        public event GridPrepareViewStyleInfoEventHandler PrepareViewStyleInfo;
        /// <summary>
        /// Nothing in this class raises QueryAllowDragColumnHeader, QueryCanOleDragRange or
        /// ResizingColumns. Being field-like events, they can only be raised here, and this stub
        /// has no column-header dragging, drag-and-drop of ranges or resizing of columns with the
        /// mouse. The Syncfusion grid raises them when the user does those things.
        /// </summary>
        public event GridQueryDragColumnHeaderEventHandler QueryAllowDragColumnHeader;
        public event GridQueryCanOleDragRangeEventHandler QueryCanOleDragRange;
        public event GridResizingColumnsEventHandler ResizingColumns;
        public event EventHandler ScrollbarsVisibleChanged;

        internal void RaiseCurrentCellKeyDown(KeyEventArgs e) { if (CurrentCellKeyDown != null) CurrentCellKeyDown(this, e); }
        internal void RaiseCurrentCellKeyPress(KeyPressEventArgs e) { if (CurrentCellKeyPress != null) CurrentCellKeyPress(this, e); }
        internal void RaiseCurrentCellMoving(GridCurrentCellMovingEventArgs e) { if (CurrentCellMoving != null) CurrentCellMoving(this, e); }
        internal void RaiseCurrentCellMoveFailed(GridCurrentCellMoveFailedEventArgs e) { if (CurrentCellMoveFailed != null) CurrentCellMoveFailed(this, e); }
        internal void RaiseCurrentCellMoved(GridCurrentCellMovedEventArgs e) { if (CurrentCellMoved != null) CurrentCellMoved(this, e); }
        internal void RaiseCurrentCellActivating(GridCurrentCellActivatingEventArgs e) { if (CurrentCellActivating != null) CurrentCellActivating(this, e); }
        internal void RaiseCurrentCellStartEditing(CancelEventArgs e) { if (CurrentCellStartEditing != null) CurrentCellStartEditing(this, e); }
        internal void RaiseCurrentCellEditingComplete() { if (CurrentCellEditingComplete != null) CurrentCellEditingComplete(this, EventArgs.Empty); }
        internal void RaiseDeactivated() { if (Deactivated != null) Deactivated(this, EventArgs.Empty); }
        #endregion

        public void BeginInit() { }
        public void EndInit() { }
    }
}
