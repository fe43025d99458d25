// Stand-in for the Syncfusion Windows Forms grid (not served: paid licence), over plain Windows Forms.
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>The look and the value of a cell; a column's style is copied into each of its cells.</summary>
    public class GridStyleInfo
    {
        public string Text = "";
        public object CellValue;
        public string CellType = "TextBox";
        public string CellTipText = "";
        public GridCellIdentity CellIdentity;
        public Color BackColor = Color.Empty;
        public Color TextColor = Color.Black;
        public bool ReadOnly, Clickable, WrapText = true, Enabled = true, ExclusiveChoiceList;
        public GridShowButtons ShowButtons = GridShowButtons.Show;
        public GridDropDownStyle DropDownStyle = GridDropDownStyle.Editable;
        public GridHorizontalAlignment HorizontalAlignment = GridHorizontalAlignment.Left;
        public StringTrimming Trimming = StringTrimming.None;
        public int ImageIndex = -1;
        public ImageList ImageList;
        public object Tag;
        public object DataSource;
        public string DisplayMember, ValueMember;
        public GridFontInfo Font = new GridFontInfo();
        public GridBordersInfo Borders = new GridBordersInfo();
        public GridMarginsInfo TextMargins = new GridMarginsInfo();

        public Font GdipFont { get { return Font.GetFont(Control.DefaultFont); } }

        public GridStyleInfo Clone()
        {
            GridStyleInfo s = (GridStyleInfo)MemberwiseClone();
            s.Font = new GridFontInfo { Bold = Font.Bold, Italic = Font.Italic, Underline = Font.Underline, Facename = Font.Facename, Size = Font.Size };
            s.Borders = new GridBordersInfo { Top = Borders.Top, Bottom = Borders.Bottom, Left = Borders.Left, Right = Borders.Right };
            return s;
        }

        /// <summary>The text shown for a value: the display member of the row of DataSource whose value member matches.</summary>
        public string FormatValue(object value)
        {
            if (value == null || value == System.DBNull.Value) return "";
            if (ValueMember != null && DisplayMember != null && ValueMember != DisplayMember)
            {
                foreach (System.Data.DataRow row in ChoiceRows())
                    if (object.Equals(row[ValueMember].ToString(), value.ToString())) return row[DisplayMember].ToString();
            }
            return value.ToString();
        }

        /// <summary>The value stored for a text typed or chosen in the cell (the inverse of FormatValue).</summary>
        public object ParseValue(string text)
        {
            if (ValueMember != null && DisplayMember != null && ValueMember != DisplayMember)
            {
                foreach (System.Data.DataRow row in ChoiceRows())
                    if (row[DisplayMember].ToString() == text) return row[ValueMember];
            }
            return text;
        }

        /// <summary>The texts that a combo box cell offers.</summary>
        public string[] GetChoices()
        {
            System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
            if (DisplayMember != null)
                foreach (System.Data.DataRow row in ChoiceRows()) list.Add(row[DisplayMember].ToString());
            return list.ToArray();
        }

        /// <summary>The rows of the data source of a combo box cell (a DataTable or a DataView).</summary>
        System.Collections.Generic.IEnumerable<System.Data.DataRow> ChoiceRows()
        {
            if (DataSource is System.Data.DataTable)
                foreach (System.Data.DataRow row in ((System.Data.DataTable)DataSource).Rows) yield return row;
            else if (DataSource is System.Data.DataView)
                foreach (System.Data.DataRowView row in (System.Data.DataView)DataSource) yield return row.Row;
        }
    }
}
