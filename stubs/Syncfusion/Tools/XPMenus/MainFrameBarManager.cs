// Stand-in for Syncfusion's XP menus: the menus and toolbars of a form. EndInit puts its bars on
// the form, the main menu on top; the toolbar buttons get their UpdateUI when the application is
// idle; the shortcuts of the menu items work through the menu strip.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools.XPMenus
{
    public class MainFrameBarManager : Component, ISupportInitialize
    {
        public Form Form;
        public Font Font;
        public VisualStyle Style;
        public readonly List<Bar> Bars = new List<Bar>();
        public readonly List<string> Categories = new List<string>();
        public readonly BarItemCollection Items = new BarItemCollection();
        public MemoryStream BarPositionInfo;
        public string CurrentBaseFormType;
        public bool AllowUserRenaming, AutoPersistCustomization, EnableCustomizing, ResetCustomization,
            ShowItemsInCustomizationDialog, UpdateUIMFCStyle, UsePartialMenus;

        public MainFrameBarManager(Form form)
        {
            Form = form;
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            foreach (Bar bar in Bars)
            {
                if ((bar.BarStyle & BarStyle.IsMainMenu) == 0)
                    Form.Controls.Add(bar.CreateToolStrip());
            }
            foreach (Bar bar in Bars)
            {
                if ((bar.BarStyle & BarStyle.IsMainMenu) != 0)
                {
                    Form.MainMenuStrip = (MenuStrip)bar.CreateToolStrip();
                    Form.Controls.Add(Form.MainMenuStrip);
                }
            }
            Application.Idle += OnIdle;
            Form.FormClosed += (s, e) => Application.Idle -= OnIdle;
            Form.Disposed += (s, e) => Application.Idle -= OnIdle;
        }

        void OnIdle(object sender, EventArgs e)
        {
            foreach (Bar bar in Bars)
            {
                if (bar.ToolStrip != null && bar.ToolStrip.Visible && !(bar.ToolStrip is MenuStrip))
                    foreach (BarItem item in bar.Items)
                        item.RaiseUpdateUI();
            }
        }
    }
}
