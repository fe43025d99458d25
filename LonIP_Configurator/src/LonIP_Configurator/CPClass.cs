/*
 * Turns an item's text (name;index,type) and tag (file;template;key=value...) into public fields
 * in the constructor, and rebuilds both strings from those fields in GetText and GetTag. The
 * rebuilt strings use a fixed layout, so spacing and key order can differ from the input.
 */
using System;
using System.Text;

namespace LonIP_Configurator
{

	[Serializable]
	public class CPClass
	{

		private string sOrText;
		private string sOrTag;
		private bool bModified = false;
		/// <summary>
		/// Setting a different value also raises bModified; setting the same value changes nothing.
		/// </summary>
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

		public string sApplies;

		public string sDefault;

		public string sFlag;

		public bool bReadOnly = false;

		public int iSize = 1;

		public string sTemplate;

		public string sFile;

		private int iMemberIndex = 1;

		/// <summary>
		/// Text fields past the second, and tag keys other than ap=, dV=, sz= and fl=, are dropped,
		/// so they are lost on rebuild.
		/// </summary>
		public CPClass(string sText, string sTag)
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
				}
				else if (i == 1)
				{
					string[] members = array[1].Split(new char[]
					{
						','
					});
					if (members.Length > 0)
					{
						// A non-numeric index leaves iMemberIndex at 0, not the default 1, because
						// TryParse writes 0 on failure.
						int.TryParse(members[0], out this.iMemberIndex);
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
			// The first two tag fields are positional; keys are recognised only from the third
			// field on.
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
				else if (array[i].StartsWith("ap="))
				{
					this.sApplies = array[i].Substring(3).Trim();
				}
				else if (array[i].StartsWith("dV="))
				{
					this.sDefault = array[i].Substring(3).Trim();
				}
				else if (array[i].StartsWith("sz="))
				{
					int.TryParse(array[i].Substring(3).Trim(), out this.iSize);
				}
				else if (array[i].StartsWith("fl="))
				{
					this.sFlag = array[i].Substring(3).Trim();
					// Only the flag "constant", in any letter case, makes the item read-only.
					if (string.Compare(this.sFlag, "constant", true) == 0)
					{
						this.bReadOnly = true;
					}
				}
			}
		}

		public string GetText()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendFormat("{0};{1}", this.sName, this.iMemberIndex);
			if (!string.IsNullOrEmpty(this.sType))
			{
				stringBuilder.AppendFormat(",{0}", this.sType);
			}
			Utils.CompareStrings(stringBuilder.ToString(), this.sOrText);
			return stringBuilder.ToString();
		}

		/// <summary>
		/// All four keys are always written, empty when unset: tag "f.xml;T1;ap=all;sz=2" rebuilds
		/// as "f.xml;T1;ap=all;fl=;sz=2;dV=".
		/// </summary>
		public string GetTag()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendFormat("{0};{1}", this.sFile, this.sTemplate);
			stringBuilder.AppendFormat(";ap={0}", this.sApplies);
			stringBuilder.AppendFormat(";fl={0}", this.sFlag);
			stringBuilder.AppendFormat(";sz={0}", this.iSize.ToString());
			stringBuilder.AppendFormat(";dV={0}", this.sDefault);
			Utils.CompareStrings(stringBuilder.ToString(), this.sOrTag);
			return stringBuilder.ToString();
		}

	}

}
