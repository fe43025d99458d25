// Stand-in for Syncfusion's docking manager, over plain Windows Forms panels with a fixed layout:
// the docked windows are put on the host form at EndInit, each in a panel under a caption with its
// dock label (and a close button where its caption buttons hold one): the first one docked at the
// bottom, the second at the top (both with a splitter), the others filling the space between.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools
{
    /// <summary>
    /// Places each window passed to SetEnableDocking only once, in EndInit, as a fixed panel.
    /// BeginInit does nothing, and PersistState, DockLayoutStream, VisualStyle, DockToFill,
    /// BrowsingKey and the caption fonts are only stored. Syncfusion's manager, by contrast, lets
    /// the user drag and float windows and saves and restores the docking state when PersistState
    /// is set. A window enabled after EndInit is never added to the host.
    /// </summary>
    public class DockingManager : Component, ISupportInitialize
    {
        readonly List<Control> _docked = new List<Control>();
        readonly Dictionary<Control, Panel> _panels = new Dictionary<Control, Panel>();
        readonly Dictionary<Control, CaptionButtonsCollection> _buttons = new Dictionary<Control, CaptionButtonsCollection>();
        Control _activeControl;

        public Control HostControl;
        public readonly CaptionButtonsCollection CaptionButtons = new CaptionButtonsCollection();
        public Font ActiveCaptionFont, InActiveCaptionFont;
        public Keys BrowsingKey;
        public MemoryStream DockLayoutStream;
        public bool DockToFill, PersistState;
        public VisualStyle VisualStyle;

        public DockingManager(IContainer container)
        {
            if (container != null)
                container.Add(this);
        }

        /// <summary>The docked window that has the focus, else the one activated last.</summary>
        public Control ActiveControl
        {
            get
            {
                foreach (Control c in _docked)
                    if (c.ContainsFocus)
                        return c;
                return _activeControl;
            }
        }

        public void SetEnableDocking(Control control, bool bEnable)
        {
            if (bEnable && !_docked.Contains(control))
            {
                _docked.Add(control);
                Panel panel = new Panel();
                Label caption = new Label();
                caption.Dock = DockStyle.Top;
                caption.Height = 18;
                caption.BackColor = SystemColors.ActiveCaption;
                caption.ForeColor = SystemColors.ActiveCaptionText;
                caption.Text = string.IsNullOrEmpty(control.Text) ? control.Name : control.Text;
                control.Dock = DockStyle.Fill;
                panel.Controls.Add(control);
                panel.Controls.Add(caption);
                control.Enter += (s, e) => _activeControl = control;
                _panels[control] = panel;
            }
        }

        public void SetDockLabel(Control control, string sLabel)
        {
            Panel panel;
            if (_panels.TryGetValue(control, out panel))
                panel.Controls[1].Text = sLabel;
            else
                control.Text = sLabel;
        }

        public void SetCustomCaptionButtons(Control control, CaptionButtonsCollection buttons)
        {
            _buttons[control] = buttons;
        }

        public void SetDockVisibility(Control control, bool bVisible)
        {
            _panels[control].Visible = bVisible;
        }

        public void ActivateControl(Control control)
        {
            _activeControl = control;
            control.Focus();
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            for (int i = 0; i < _docked.Count; i++)
            {
                Control control = _docked[i];
                Panel panel = _panels[control];
                CaptionButtonsCollection buttons;
                if (_buttons.TryGetValue(control, out buttons) && buttons.Exists(b => b.Type == CaptionButtonType.Close))
                {
                    Button close = new Button();
                    close.Text = "x";
                    close.FlatStyle = FlatStyle.Flat;
                    close.Size = new Size(18, 16);
                    close.Dock = DockStyle.Right;
                    close.Click += (s, e) => SetDockVisibility(control, false);
                    panel.Controls[1].Controls.Add(close);
                }
                panel.Dock = i == 0 ? DockStyle.Bottom : i == 1 ? DockStyle.Top : DockStyle.Fill;
                panel.Height = control.Height + 18;
                HostControl.Controls.Add(panel);
                panel.BringToFront();
                if (panel.Dock != DockStyle.Fill)
                {
                    Splitter splitter = new Splitter();
                    splitter.Dock = panel.Dock;
                    HostControl.Controls.Add(splitter);
                    splitter.BringToFront();
                }
            }
            foreach (Panel panel in _panels.Values)
                if (panel.Dock == DockStyle.Fill)
                    panel.BringToFront();
        }
    }
}
