/*
 * Drives property edits in the configurator's main window. EditProperty selects a tree node and a
 * list row and calls the double-click handler by reflection, and the Editor callback fills in
 * whichever editor form opens. Value then reads the row's second column back. The tests compare
 * that value and the bPrjModified flag, once for accepted values and once for refused ones, whose
 * single message Editor collects.
 */
using System;
using System.Windows.Forms;
using global::DrataVan;
using Suite.Tests.DrataVan;
using Xunit;

namespace Suite.Tests.GalraRo
{
    /// <summary>The property list edits a value, in DrataVan's editor of its data type.</summary>
    public class PropertyTests
    {
        /// <summary>Selects the node and the property, and edits it as a double-click does.</summary>
        static void EditProperty(Window w, string sNode, string sProperty)
        {
            TreeView tv = Window.Get<TreeView>(w.Form, "tv_Device");
            // A null node selects the first root node. Otherwise only the direct children of that
            // root are searched by exact text, and no match leaves SelectedNode null.
            tv.SelectedNode = sNode == null ? tv.Nodes[0] : Array.Find(Nodes(tv.Nodes[0]), n => n.Text == sNode);
            ListView lv = Window.Get<ListView>(w.Form, "lv_Properties");
            // Every row's Selected is set, not just the matching one, so rows left selected by an
            // earlier edit are cleared and the handler sees only sProperty.
            foreach (ListViewItem item in lv.Items)
                item.Selected = item.Text == sProperty;
            Window.Call(w.Form, "lv_Properties_DoubleClick", null, EventArgs.Empty);
        }

        static TreeNode[] Nodes(TreeNode parent)
        {
            // Copies the child collection into an array so Array.Find can search it; grandchildren
            // are not included.
            TreeNode[] nodes = new TreeNode[parent.Nodes.Count];
            parent.Nodes.CopyTo(nodes, 0);
            return nodes;
        }

        static string Value(Window w, string sProperty)
        {
            foreach (ListViewItem item in Window.Get<ListView>(w.Form, "lv_Properties").Items)
                if (item.Text == sProperty)
                    return item.SubItems[1].Text;
            return null;
        }

        [Fact]
        public void ThePropertyListOpensTheEditorOfTheDataTypeAndTakesItsValue()
        {
            // The window's answer is DialogResult.None, so the window never closes a dialog itself
            // and leaves the editors to Editor.
            using (Window w = new Window(f => DialogResult.None, Window.NewProject()))
            using (Editor e = new Editor())
            {
                e.Edit = f =>
                {
                    // The property editor form gets its ... button clicked, and any other form
                    // that opens gets its cbFault checkbox checked; the row then reads (0,1,0,0).
                    if (f is global::GalraRo.frmEditProperty)
                        Editor.Click(f, "...");
                    else
                        Editor.Field<CheckBox>(f, "cbFault").Checked = true;
                };
                EditProperty(w, "Temp_Room [AI 1]", "status-flags");
                Assert.Equal("(0,1,0,0)", Value(w, "status-flags"));
                Assert.True(Window.Get<bool>(w.Form, "bPrjModified"));

                e.Edit = f => Editor.Find<TextBox>(f, x => true).Text = "22.5";
                EditProperty(w, "Temp_Room [AI 1]", "present-value");
                Assert.Equal("22.5", Value(w, "present-value"));
            }
        }

        [Theory]
        [InlineData(null, "local-date", "(?,31-02-2024)", "The value '(?,31-02-2024)' is not a valid DATE.")]
        [InlineData(null, "local-time", "25:00:00.00", "The value '25:00:00.00' is not a valid TIME.")]
        [InlineData("Heating_Times [SC 1]", "priority-for-writing", "0", "The value must be between 1 and 16.")]
        [InlineData("Temp_Room [AI 1]", "high-limit", "high", "The value 'high' is not a valid REAL.")]
        public void AValueOutOfRangeIsRefusedWithItsMessage(string sNode, string sProperty, string sValue, string sMessage)
        {
            using (Window w = new Window(f => DialogResult.None, Window.NewProject()))
            using (Editor e = new Editor())
            {
                // Every editor gets the same text in its first TextBox, since Find is given a
                // predicate that accepts any box.
                e.Edit = f => Editor.Find<TextBox>(f, x => true).Text = sValue;
                EditProperty(w, sNode, sProperty);
                Assert.Equal(new[] { sMessage }, e.Messages.ToArray());
                // A refused value must leave the row unchanged and the project unmodified, with
                // exactly one message collected.
                Assert.NotEqual(sValue, Value(w, sProperty));
                Assert.False(Window.Get<bool>(w.Form, "bPrjModified"));
            }
        }
    }
}
