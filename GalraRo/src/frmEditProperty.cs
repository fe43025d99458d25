/*
 * Builds a one-value dialog for a PCD3Property: the constructor shows either a choice list or a
 * text box (with an optional "..." button into EditInDialog), and Accept reads whichever one
 * exists, runs the text through CheckValue and only then writes it to prop.oValue. CheckValue
 * parses numeric formats and checks them against minval/maxval or per-format defaults, and matches
 * dates and times against a pattern with per-field limits.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using DrataVan;

namespace GalraRo
{
    /// <summary>
    /// Edits a server property's value: from its choice list, as text checked against its format
    /// and limits, or in DrataVan's editor of its data type ("..."). A symbol (%) or an address
    /// ($) is taken as it is; an empty value resets the property to "---".
    /// </summary>
    public class frmEditProperty : RowsForm
    {
        protected PCD3Config pcd3Config;
        protected PCD3Property prop;
        /// <summary>
        /// Exactly one of cb_Value and tb_Value is created, chosen by the property's format; Accept
        /// tells them apart by which one is null.
        /// </summary>
        protected ComboBox cb_Value;
        protected TextBox tb_Value;

        public frmEditProperty(PCD3Config config, PCD3Property prop, string shortcut, bool bClient) : base(prop.sName)
        {
            pcd3Config = config;
            this.prop = prop;
            string sValue = prop.oValue.ToString();
            if (prop.ValueType(false) == EnumFormat.CHOICE_XML)
            {
                // The list is read from the setup file under sXmlList, or under the property's own
                // name when sXmlList is empty.
                cb_Value = AddRow("Value:", NewChoice(config.ReadValueListXML(config.sXmlConfigFile, shortcut, prop.sXmlList != "" ? prop.sXmlList : prop.sName).ToArray()));
                // FindStringExact gives -1 when the current value is not in the list, which leaves
                // no item selected.
                cb_Value.SelectedIndex = cb_Value.FindStringExact(sValue);
            }
            else
            {
                tb_Value = AddRow("Value:", new TextBox());
                tb_Value.Text = sValue;
                if (prop.DialogType != DataType.none)
                {
                    Button bu_Dialog = AddRow(null, new Button());
                    bu_Dialog.Text = "...";
                    bu_Dialog.Click += delegate { EditInDialog(); };
                }
            }
            if (prop.sInfo != "")
                AddRow(null, new Label()).Text = prop.sInfo;
            if (prop.sMessage != "")
                AddRow(null, new Label()).Text = prop.sMessage;
        }

        protected virtual void EditInDialog()
        {
            DatatypeInterface dti = new DatatypeInterface(pcd3Config.HelpFile);
            dti.SetPropertyValue(tb_Value.Text);
            // When Edit returns false the text box keeps its old text, so cancelling the editor
            // discards its changes.
            if (dti.Edit(prop.DialogType, this, pcd3Config.SimpleMode))
                tb_Value.Text = dti.GetPropertyValue();
        }

        /// <summary>Null when the text fits the property's format and limits, else the message.</summary>
        protected string CheckValue(string sValue)
        {
            // "---", the reset value, and any text that ValueStringType classes as other than
            // UNKNOWN are accepted without the checks below.
            if (sValue == "---" || prop.ValueStringType(sValue) != EnumFormat.UNKNOWN)
                return null;
            EnumFormat format = prop.ValueType(false);
            double dValue;
            // The separator in SystemTools.decimalSep becomes '.' before parsing with the
            // invariant culture; if it is ',', "2,5" is read as 2.5.
            bool bNumber = double.TryParse(sValue.Replace(SystemTools.decimalSep, "."), NumberStyles.Float, CultureInfo.InvariantCulture, out dValue);
            switch (format)
            {
                case EnumFormat.INT:
                case EnumFormat.UINT:
                case EnumFormat.UINTNN:
                case EnumFormat.REAL:
                case EnumFormat.UREAL:
                    bool bInteger = format == EnumFormat.INT || format == EnumFormat.UINT || format == EnumFormat.UINTNN;
                    // An integer may still carry a zero fraction: "3.0" passes for INT, while
                    // "3.5" fails.
                    if (!bNumber || (bInteger && dValue != Math.Floor(dValue)))
                        return string.Format(Strings.PcdStrings.ERR_VALUE_FORMAT, sValue, format);
                    // A NaN limit means none is set; the minimum then falls back to 1 for UINTNN,
                    // 0 for UINT and UREAL, and double.MinValue for INT and REAL.
                    double dMin = !double.IsNaN(prop.minval) ? prop.minval : format == EnumFormat.UINTNN ? 1 : format == EnumFormat.INT || format == EnumFormat.REAL ? double.MinValue : 0;
                    double dMax = !double.IsNaN(prop.maxval) ? prop.maxval : double.MaxValue;
                    if (dValue < dMin || dValue > dMax)
                        return string.Format(Strings.PcdStrings.ERR_VALUE_RANGE, dMin, dMax);
                    break;
                case EnumFormat.DATE:
                case EnumFormat.TIME:
                    // "(weekday,DD-MM-YYYY)" and "HH:MM:SS.hh", where '?' leaves a field open
                    string sPattern = format == EnumFormat.DATE ? @"^\(\s*(\?|[1-7])\s*,\s*(\?|\d{1,2})-(\?|\d{1,2})-(\?|\d{4})\s*\)$"
                                                                : @"^(\?|\d{1,2}):(\?|\d{1,2}):(\?|\d{1,2})\.(\?|\d{1,2})$";
                    System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(sValue, sPattern);
                    int[] max = format == EnumFormat.DATE ? new[] { 7, 31, 12, 9999 } : new[] { 23, 59, 59, 99 };
                    bool bOk = m.Success;
                    // Each of the four fields must be '?' or at most its limit, and date fields
                    // must also be above 0, so weekday 1-7, day 1-31, month 1-12; the loop stops
                    // at the first failing field.
                    for (int i = 0; bOk && i < 4; i++)
                        bOk = m.Groups[i + 1].Value == "?" || int.Parse(m.Groups[i + 1].Value) <= max[i] && (format == EnumFormat.TIME || int.Parse(m.Groups[i + 1].Value) > 0);
                    DateTime dt;
                    // The calendar date is checked only when day, month and year are all given,
                    // after padding each to two digits: "(?,29-2-2023)" becomes "29022023" and
                    // fails, while the same date in 2024 passes.
                    if (bOk && format == EnumFormat.DATE && m.Groups[2].Value != "?" && m.Groups[3].Value != "?" && m.Groups[4].Value != "?")
                        bOk = DateTime.TryParseExact(m.Groups[2].Value.PadLeft(2, '0') + m.Groups[3].Value.PadLeft(2, '0') + m.Groups[4].Value, "ddMMyyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out dt);
                    if (!bOk)
                        return string.Format(Strings.PcdStrings.ERR_VALUE_FORMAT, sValue, format);
                    break;
            }
            return null;
        }

        protected override bool Accept()
        {
            // Combo text is taken as it stands and text box input is trimmed; an empty result
            // becomes "---", which CheckValue accepts at once.
            string sValue = cb_Value != null ? cb_Value.Text : tb_Value.Text.Trim();
            if (sValue == "")
                sValue = "---";
            string sError = CheckValue(sValue);
            if (sError != null)
                return Refuse(sError);
            // The property changes only after the check passes; a refused value leaves it
            // untouched.
            prop.oValue = sValue;
            return true;
        }
    }
}
