// Stand-in for Syncfusion's XP menus: the styles of a bar (menu or toolbar).
using System;

namespace Syncfusion.Windows.Forms.Tools.XPMenus
{
    [Flags]
    public enum BarStyle
    {
        None = 0,
        Visible = 1,
        IsMainMenu = 2,
        DrawDragBorder = 4
    }
}
