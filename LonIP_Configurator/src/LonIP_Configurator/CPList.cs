/*
 * Shows the names of a list of tree nodes and asks the user to confirm with Yes, or to pick one
 * entry by double-click. The caller fills the list with FillUpList and can replace the heading
 * with SetText before showing the form. Yes returns DialogResult.Yes, and a double-click raises
 * ItemSelected with the chosen name.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace LonIP_Configurator
{
    /// <summary>
    /// This form is used to display all variables applies for
    /// </summary>
    public partial class CPList : Form
    {
        private ItemSelectedDelegate itemSelectedDelegate;
        public event ItemSelectedDelegate ItemSelected
        {
            // The accessors lock the instance so concurrent subscribe and unsubscribe calls cannot
            // lose a handler.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { this.itemSelectedDelegate += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { this.itemSelectedDelegate -= value; }
        }

        /// <summary>
        /// Constructor to CPList
        /// </summary>
        public CPList()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Names keep refList order; an empty refList leaves the box empty.
        /// </summary>
        internal void FillUpList(List<TreeNode> refList)
        {
            System.Collections.ArrayList list = new System.Collections.ArrayList();
            foreach (TreeNode tn in refList)
            {
                list.Add(Utils.GetNameFromText(tn.Text));
            }
            this.listBoxApplies.DataSource = list;
        }

        internal void SetText(string p)
        {
            this.label1.Text = p;
        }

        private void OK_button_Click(object sender, EventArgs e)
        {
            // This closes a modal form, and ShowDialog returns Yes.
            this.DialogResult = DialogResult.Yes;
        }

        private void listBoxApplies_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Nothing happens without a subscriber or a selected item.
            if (itemSelectedDelegate != null && this.listBoxApplies.SelectedItem != null)
            {
                this.itemSelectedDelegate(this.listBoxApplies.SelectedItem.ToString());
            }
        }
    }
}
