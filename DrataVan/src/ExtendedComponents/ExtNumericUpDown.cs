using System.Windows.Forms;

namespace ExtendedComponents
{
    /// <summary>
    /// The numeric up-down of the editors and of the configurator's dialogs: a typed value is
    /// taken over as soon as the box loses the focus or Value is read back.
    /// </summary>
    public class ExtNumericUpDown : NumericUpDown
    {
        public new decimal Value
        {
            get
            {
                if (UserEdit)
                    ValidateEditText();
                return base.Value;
            }
            set { base.Value = value; }
        }
    }
}
