/*
 * Shows a view's filter fields in a two-column form and, on OK, writes them back to the ViewFilter
 * and raises its change notice. SetFilter fills the boxes and keeps the filter. Closing with OK
 * copies each box's text as typed. ViewFilter.GetFilterString later trims the text and treats an
 * empty or "*" pattern as no condition.
 */
using System;
using System.Windows.Forms;

namespace ElveRo.PG5.SymbolManager
{
	/// <summary>
	/// Edits the filter of a view: name, type, value, comment, tag and scope patterns ("*" and "?"
	/// as in file names) and a free select expression. OK applies it to the view's grids.
	/// </summary>
	public class ViewPropForm : SimpleDialog
	{
		private TextBox txtName, txtType, txtExpression, txtComment, txtTag, txtScopes, txtFree;
		private ViewFilter m_Filter;

		public ViewPropForm()
		{
			// With two columns, the label and box from each AddRow call fill one row, in the order
			// of the calls.
			TableLayoutPanel body = new TableLayoutPanel();
			body.ColumnCount = 2;
			txtName = AddRow(body, "Name");
			txtType = AddRow(body, "Type");
			txtExpression = AddRow(body, "Value");
			txtComment = AddRow(body, "Comment");
			txtTag = AddRow(body, "Tag");
			txtScopes = AddRow(body, "Scope IDs");
			txtFree = AddRow(body, "Expression");
			SetBody(body);
			Text = "Filter";
		}

		private static TextBox AddRow(TableLayoutPanel p_body, string p_sLabel)
		{
			Label lbl = new Label();
			lbl.Text = p_sLabel;
			lbl.AutoSize = true;
			TextBox txt = new TextBox();
			txt.Width = 260;
			p_body.Controls.Add(lbl);
			p_body.Controls.Add(txt);
			return txt;
		}

		public void SetFilter(ViewFilter p_filter)
		{
			m_Filter = p_filter;
			txtName.Text = p_filter.NameFilter;
			txtType.Text = p_filter.Type;
			txtExpression.Text = p_filter.Expression;
			txtComment.Text = p_filter.CommentFilter;
			txtTag.Text = p_filter.Tag;
			txtScopes.Text = p_filter.Scopes;
			txtFree.Text = p_filter.FreeFilter;
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			// Nothing is written when SetFilter was never called or the dialog was not closed with
			// OK. FilterChanged runs only after all seven fields are set, so the grids see the
			// whole new filter.
			if (DialogResult == DialogResult.OK && m_Filter != null)
			{
				m_Filter.NameFilter = txtName.Text;
				m_Filter.Type = txtType.Text;
				m_Filter.Expression = txtExpression.Text;
				m_Filter.CommentFilter = txtComment.Text;
				m_Filter.Tag = txtTag.Text;
				m_Filter.Scopes = txtScopes.Text;
				m_Filter.FreeFilter = txtFree.Text;
				m_Filter.FilterChanged();
			}
			base.OnFormClosed(e);
		}
	}
}
