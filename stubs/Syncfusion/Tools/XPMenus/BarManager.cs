// Stand-in for Syncfusion's XP menus (not served: paid licence), over Windows Forms tool strips.
using System.ComponentModel;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools.XPMenus
{
    /// <summary>The menus and toolbars of a form; the stand-in keeps the form and its menu strip.</summary>
    public class BarManager : Component
    {
        public Form Form;
        public MenuStrip MenuStrip;
        public BarManager(Form form, MenuStrip menuStrip) { Form = form; MenuStrip = menuStrip; }
    }
}
