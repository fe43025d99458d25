/*
 * Adds to the base property editor a check box for each client flag the property does not hide,
 * and for Poll, COV and Threshold also a value box. kinds and flags are parallel arrays with
 * matching indexes; rows for hidden kinds stay null and Accept skips them. Accept checks the
 * numeric values first, then runs base.Accept, then replaces each shown flag.
 */
using System.Windows.Forms;

namespace GalraRo
{
    /// <summary>
    /// Edits a client property: its value (mostly the symbol that receives it) and how the client
    /// reads it: read, write, poll interval, COV increment and threshold, as far as the property's
    /// format does not hide them.
    /// </summary>
    public class frmEditClProperty : frmEditProperty
    {
        private static HideClientFlags[] kinds = { HideClientFlags.Read, HideClientFlags.Write, HideClientFlags.Poll, HideClientFlags.COV, HideClientFlags.Threshold };
        private static EnumFlag[] flags = { EnumFlag.ClientRead, EnumFlag.ClientWrite, EnumFlag.ClientPoll, EnumFlag.ClientCOV, EnumFlag.ClientThreshold };
        private CheckBox[] cb_Flags = new CheckBox[5];
        private TextBox[] tb_Flags = new TextBox[5];

        public frmEditClProperty(PCD3Config config, PCD3Property prop, string shortcut) : base(config, prop, shortcut, true)
        {
            for (int i = 0; i < flags.Length; i++)
            {
                if (prop.HideClientFlag(kinds[i]))
                    continue;
                cb_Flags[i] = AddRow(null, NewCheck(kinds[i].ToString(), prop.CheckFlag(flags[i])));
                // Indexes 0 and 1 (Read, Write) are plain switches; indexes 2 to 4 also carry a
                // value.
                if (i >= 2)
                {
                    tb_Flags[i] = AddRow(kinds[i] + " value:", new TextBox());
                    if (prop.CheckFlag(flags[i]))
                        tb_Flags[i].Text = prop.GetFlagValue(flags[i]).ToString();
                }
            }
        }

        protected override bool Accept()
        {
            for (int i = 2; i < flags.Length; i++)
            {
                double dValue;
                // Only a checked flag needs a number; an unchecked one may hold any text. The
                // parse uses the current culture, and the trimmed text, not the parsed number, is
                // what gets stored.
                if (cb_Flags[i] != null && cb_Flags[i].Checked && !double.TryParse(tb_Flags[i].Text, out dValue))
                    return Refuse(string.Format(Strings.PcdStrings.ERR_VALUE_FORMAT, tb_Flags[i].Text, kinds[i]));
            }
            // The flag values are checked before this, so a bad value is refused before
            // base.Accept runs.
            if (!base.Accept())
                return false;
            for (int i = 0; i < flags.Length; i++)
            {
                if (cb_Flags[i] == null)
                    continue;
                // Delete then add replaces a flag's old value; an unchecked flag is only removed.
                prop.DelFlag(flags[i]);
                if (cb_Flags[i].Checked)
                    prop.AddFlag(flags[i].ToString(), tb_Flags[i] != null ? tb_Flags[i].Text.Trim() : null);
            }
            return true;
        }
    }
}
