/*
 * Parses a network variable's text (name;#index,type) and tag (file;template;index;pl=...) into
 * fields and rebuilds both strings from them. Names starting with "nvi" are flagged through bNvi.
 */
using System;
using System.Text;

namespace LonIP_Configurator
{

	public class NVClass
	{

		private string sOrText;
		private string sOrTag;
		private bool bModified = false;
		public int MemberIndex
		{
			get
			{
				return this.iMemberIndex;
			}
			set
			{
				if (this.iMemberIndex != value)
				{
					this.iMemberIndex = value;
					this.bModified = true;
				}
			}
		}

		public string sName;

		public string sType;

		public bool bPollFlag;

		public bool bNvi;

		public string sTemplate;

		public string sFile;

		private int iMemberIndex = 1;

		/// <summary>
		/// Example: text "nviTemp;#3,SNVT_temp" with tag "a.xml;T;5;pl=no" gives sName nviTemp,
		/// bNvi true, sType SNVT_temp, bPollFlag false and MemberIndex 5. The tag is parsed after
		/// the text, so its third field overwrites the index.
		/// </summary>
		public NVClass(string sText, string sTag)
		{
			this.sOrTag = sTag;
			this.sOrText = sText;
			string[] array = sText.Split(new char[]
			{
				';'
			});
			for (int i = 0; i < array.Length; i++)
			{
				if (i == 0)
				{
					this.sName = array[0].Trim();
					if (this.sName.StartsWith("nvi"))
					{
						this.bNvi = true;
					}
					else
					{
						this.bNvi = false;
					}
				}
				else if (i == 1)
				{
					string[] members = array[1].Split(new char[]
					{
						','
					});
					// The index is read only when the first member starts with '#'; otherwise the
					// default 1 stays.
					if (members.Length > 0 && members[0].Trim().StartsWith("#"))
					{
						int.TryParse(members[0].Substring(members[0].IndexOf('#') + 1).Trim(), out this.iMemberIndex);
					}
					if (members.Length > 1)
					{
						this.sType = members[1].Trim();
					}
				}
			}
			array = sTag.Split(new char[]
			{
				';'
			});
			for (int i = 0; i < array.Length; i++)
			{
				if (i == 0)
				{
					this.sFile = array[0];
				}
				else if (i == 1)
				{
					this.sTemplate = array[1];
				}
				else if (i == 2)
				{
					// A non-numeric third field sets the index to 0, because TryParse writes 0 on
					// failure.
					int.TryParse(array[2], out this.iMemberIndex);
				}
				else if (array[i].StartsWith("pl="))
				{
					if (string.Compare(array[3], "pl=no", true) == 0)
					{
						this.bPollFlag = false;
					}
					else
					{
						this.bPollFlag = true;
					}
				}
			}
		}

		/// <summary>
		/// Always writes the index after a '#', so the constructor can read it back.
		/// </summary>
		public string GetText()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendFormat("{0};#{1}", this.sName, this.iMemberIndex);
			if (!string.IsNullOrEmpty(this.sType))
			{
				stringBuilder.AppendFormat(",{0}", this.sType);
			}
			Utils.CompareStrings(stringBuilder.ToString(), this.sOrText);
			return stringBuilder.ToString();
		}

		/// <summary>
		/// The poll flag is written as yes or no; with no pl= entry in the input, bPollFlag stays
		/// false and "pl=no" is written.
		/// </summary>
		public string GetTag()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendFormat("{0};{1}", this.sFile, this.sTemplate);
			stringBuilder.AppendFormat(";{0}", this.iMemberIndex.ToString());
			stringBuilder.AppendFormat(";pl={0}", this.bPollFlag ? "yes" : "no");
			Utils.CompareStrings(stringBuilder.ToString(), this.sOrTag);
			return stringBuilder.ToString();
		}
	}
}
