using System.Windows.Forms;

namespace DrataVan
{
    /// <summary>
    /// A menu item that, with HideWhenDisabled, is hidden instead of greyed while it is disabled.
    /// </summary>
    public class HideableToolStripMenuItem : ToolStripMenuItem
    {
        public bool HideWhenDisabled { get; set; }

        protected override void OnEnabledChanged(System.EventArgs e)
        {
            base.OnEnabledChanged(e);
            if (HideWhenDisabled)
                Visible = Enabled;
        }
    }
}
