/*
 * Parses a resource item's text, such as "Temp:R[4]; fmt 1 bit=0.01", and its tag, such as
 * "B=0;S=2;Lu1,3", into a name, a register-or-flag type, an element count, a format, a default, a
 * scaling and leftover tag text, and rebuilds both strings. The scaling shown in the text is
 * regenerated from iScaling by GetScaleText and is never read from the text itself. The union
 * index getters read numbers out of the leftover tag text.
 */
using System;
using System.Text;

namespace LonIP_Configurator
{

	public class ResClass
	{

		private string sOrText;
		private string sOrTag;
		private bool bModified = false;
		private int iMemberIndex = 1;
		/// <summary>
		/// Sentinel for a scaling that the tag did not supply; GetScaleText prints it as undefined.
		/// </summary>
		private const int C_UNKNOWN_SCALING = 9999999;

		public string sName;

		public int iSize = 1;

		public ResourceType rType;

		public int iLonDefault = 0;

		public int iScaling = C_UNKNOWN_SCALING;

		public string sFormat = "";

		public string sCom = "";

		public ResClass(string sText, string sTag)
		{

            sOrTag = sTag;
            sOrText = sText;
            sCom = "";
            int iPos;
            int iStart;
            int iEnd;

            string[] array = sText.Split(new char[] { ';' });
            for (int i = 0; i < array.Length; i++)
            {
                if (i == 0)
                {
                    iPos = array[0].IndexOf(':');
                    // A colon past position 0 is required; without one, sName, rType and iSize
                    // keep their defaults.
                    if (iPos > 0)
                    {
                        this.sName = array[0].Substring(0, iPos).Trim();
                        this.rType = Utils.GetResourceType(array[0].Substring(iPos + 1));
                        iStart = array[0].IndexOf('[');
                        iEnd = array[0].IndexOf(']');
                        this.iSize = 1;
                        // For "Temp:R[4]" the brackets give iSize 4; without brackets iSize stays
                        // 1.
                        if (iStart > 0 && iEnd > iStart)
                        {
                            int.TryParse(array[0].Substring(iStart + 1, iEnd - iStart - 1), out this.iSize);
                        }
                    }
                }
                else if (i == 1 && !array[1].StartsWith("1 bit"))
                {
                    // The format is the trimmed part before "1 bit": " SNVT_temp 1 bit=0.01" gives
                    // "SNVT_temp"; text without "1 bit" leaves it empty.
                    iStart = array[1].IndexOf("1 bit");
                    if (iStart > 0)
                    {
                        this.sFormat = array[1].Substring(0, iStart).Trim();
                    }
                }
            }

			array = sTag.Split(new char[] { ';' });
			for (int i = 0; i < array.Length; i++)
			{
				if (array[i].StartsWith("B="))
				{
					int.TryParse(array[i].Substring(2), out this.iLonDefault);
				}
				else if (array[i].StartsWith("S="))
				{
					int.TryParse(array[i].Substring(2), out this.iScaling);
				}
				else
				{
					// Any other tag field is kept in sCom, rejoined with ';' in its original
					// order.
					if (this.sCom.Length > 0)
					{
						this.sCom += ";";
					}
					this.sCom += array[i];
				}
			}
		}

		/// <summary>
		/// Reads the number between "Lu" and the next comma: "Lu1,3" gives 1; with no "Lu" the
		/// result is -1.
		/// </summary>
		public int GetUnionIndex()
		{
			int result = -1;
			if (this.sCom.Contains("Lu"))
			{
				int iStart = this.sCom.IndexOf("Lu");
				int iComma = this.sCom.IndexOf(',', iStart);
				// This needs a comma after "Lu"; if there is none, the result stays -1.
				if (iComma >= 0)
				{
					int.TryParse(this.sCom.Substring(iStart + 2, iComma - (iStart + 2)), out result);
				}
			}
			return result;
		}

		/// <summary>
		/// Returns the number after the comma in the first "Lu" field that parses: "Lu1,3" gives 3.
		/// </summary>
		public int GetUnionSubIndex()
		{
			int result = -1;
			string[] array = this.sCom.Split(new char[]
			{
				';'
			});
			for (int i = 0; i < array.Length; i++)
			{
				string text = array[i];
				if (text.Contains("Lu"))
				{
					int iStart = text.IndexOf("Lu");
					int iComma = text.IndexOf(',', iStart);
					if (int.TryParse(text.Substring(iComma + 1), out result))
					{
						return result;
					}
				}
			}
			return result;
		}

		public string GetText()
		{
			StringBuilder stringBuilder = new StringBuilder();
			// Example: name Temp, type Register, size 1, format SNVT_temp and scaling 2 give
			// "Temp:R ; SNVT_temp 1 bit=0.01"; any type other than Register is written as F.
			stringBuilder.AppendFormat("{0}:", this.sName);
			if (this.iSize > 1)
			{
				if (this.rType == ResourceType.Register)
				{
					stringBuilder.AppendFormat("R[{0}]", this.iSize);
				}
				else
				{
					stringBuilder.AppendFormat("F[{0}]", this.iSize);
				}
			}
			else if (this.rType == ResourceType.Register)
			{
				stringBuilder.Append("R ");
			}
			else
			{
				stringBuilder.Append("F ");
			}
			if (!string.IsNullOrEmpty(this.sFormat))
			{
				stringBuilder.AppendFormat("; {0}", this.sFormat);
			}
			else
			{
				stringBuilder.Append(";");
			}
			stringBuilder.AppendFormat("{0}", ResClass.GetScaleText(this.iScaling));
			Utils.CompareStrings(stringBuilder.ToString(), this.sOrText);
			return stringBuilder.ToString();
		}

		public string GetTag()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendFormat("B={0};S={1}", this.iLonDefault, this.iScaling);
			if (!string.IsNullOrEmpty(this.sCom))
			{
				stringBuilder.AppendFormat(";{0}", this.sCom);
			}
			Utils.CompareStrings(stringBuilder.ToString(), this.sOrTag);
			return stringBuilder.ToString();
		}

		/// <summary>
		/// iFactor counts decimal places: 2 gives " 1 bit=0.01", 0 gives " 1 bit=1", and -2 gives "
		/// 1 bit=100".
		/// </summary>
		public static string GetScaleText(int iFactor)
		{
			string result;
			if (iFactor == C_UNKNOWN_SCALING)
			{
				result = " bit scaling not defined";
			}
			else if (iFactor > 0)
			{
				result = " 1 bit=0.";
				for (int i = 1; i < iFactor; i++)
				{
					result += "0";
				}
				result += "1";
			}
			else
			{
				result = " 1 bit=1";
				for (int i = iFactor; i < 0; i++)
				{
					result += "0";
				}
			}
			return result;
		}

	}

}
