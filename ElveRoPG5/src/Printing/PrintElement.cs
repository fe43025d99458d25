using System.Collections.Generic;
using System.Drawing;

namespace ElveRo.PG5.Printing
{
	/// <summary>A part of a printed document (its body): the print primitives in the order printed.</summary>
	public class PrintElement
	{
		public readonly object Tag;
		public readonly List<IPrintPrimitive> Primitives = new List<IPrintPrimitive>();

		public PrintElement(object tag)
		{
			Tag = tag;
		}

		public void Clear()
		{
			Primitives.Clear();
		}

		public void AddPrimitive(IPrintPrimitive primitive)
		{
			Primitives.Add(primitive);
		}

		public void AddText(string sText, Font font)
		{
			AddPrimitive(new PrintPrimitiveText(sText, font));
		}

		public void AddBlankLine(Font font)
		{
			AddPrimitive(new PrintPrimitiveText("", font));
		}
	}
}
