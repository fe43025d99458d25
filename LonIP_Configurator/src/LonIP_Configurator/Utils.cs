/*
 * Static helpers for parsing item strings: they read a name, tell NV items from CP items by
 * prefix, read a register-or-flag letter, compare strings while ignoring spaces, and fetch an nvt
 * element's inner XML from a file by its id.
 */
using System;
using System.IO;
using System.Xml;

namespace LonIP_Configurator
{

	public class Utils
	{
		/// <summary>
		/// Returns the trimmed part before the first ';'; if the text starts with ';' or has none,
		/// the whole text is returned trimmed.
		/// </summary>
		public static string GetNameFromText(string sText)
		{
			int iPos = sText.IndexOf(';');
			if (iPos > 0)
			{
				return sText.Substring(0, iPos).Trim();
			}
			return sText.Trim();
		}

		/// <summary>
		/// Compares while ignoring every space, inner ones too: "Temp:R ;x" equals "Temp:R;x",
		/// while "ab" and "abc" differ.
		/// </summary>
		public static bool CompareStrings(string s1, string s2)
		{
			s1 = s1.Trim();
			s2 = s2.Trim();
			int iPos1 = 0;
			int iPos2 = 0;
			while (true)
			{
				if (iPos1 < s1.Length && s1[iPos1] == ' ')
				{
					iPos1++;
				}
				else if (iPos2 < s2.Length && s2[iPos2] == ' ')
				{
					iPos2++;
				}
				else
				{
					if (iPos1 == s1.Length && iPos2 == s2.Length)
					{
						return true;
					}
					if (iPos1 == s1.Length && iPos2 < s2.Length)
					{
						return false;
					}
					if (iPos1 < s1.Length && iPos2 == s2.Length)
					{
						return false;
					}
					if (s1[iPos1] != s2[iPos2])
					{
						return false;
					}
					iPos1++;
					iPos2++;
					if (iPos1 == s1.Length && iPos2 == s2.Length)
					{
						break;
					}
				}
			}
			return true;
		}

		public static NodeTypes GetNodeType(string sText)
		{
			// Any name starting with "nv", including "nvi" names, counts as an NV item.
			if (Utils.GetNameFromText(sText).StartsWith("nv"))
			{
				return NodeTypes.NVItem;
			}
			return NodeTypes.CPItem;
		}

		public static int GetScalingValueByType(string nvcptype)
		{
			if (string.Compare(nvcptype, "SNVT_str_asc", true) == 0)
			{
				return 0;
			}
			return 1;
		}

		/// <summary>
		/// Skips spaces, takes one r/R or f/F, then needs '[', ';' or the end: " R[4]" gives
		/// Register, "F" gives Flag, and "Rx" or empty text gives None.
		/// </summary>
		public static ResourceType GetResourceType(string sText)
		{
			ResourceType result = ResourceType.None;
			if (string.IsNullOrEmpty(sText))
			{
				return ResourceType.None;
			}
			for (int i = 0; i < sText.Length; i++)
			{
				if (sText[i] != ' ')
				{
					if (result != ResourceType.None)
					{
						if (sText[i] == '[' || sText[i] == ' ' || sText[i] == ';')
						{
							break;
						}
						return ResourceType.None;
					}
					else
					{
						if (sText[i] == 'r' || sText[i] == 'R')
						{
							result = ResourceType.Register;
							continue;
						}
						if (sText[i] == 'f' || sText[i] == 'F')
						{
							result = ResourceType.Flag;
							continue;
						}
						return ResourceType.None;
					}
				}
			}
			return result;
		}

		public static bool GetNodeFromXML(string tstream, string nvcptype, out string sDesc, out string sErr)
		{
			sErr = "";
			sDesc = "";
			try
			{
				FileStream fileStream = new FileStream(tstream, FileMode.Open, FileAccess.Read);
				StreamReader textReader = new StreamReader(fileStream);
				try
				{
					XmlDocument xmlDocument = new XmlDocument();
					// With no resolver set, external entities and DTDs that the file references
					// are not fetched.
					xmlDocument.XmlResolver = null;
					try
					{
						xmlDocument.Load(textReader);
					}
					finally
					{
						textReader.Close();
						fileStream.Close();
					}
					// Only the first attribute of each nvt element is checked, and the first
					// element whose id equals nvcptype wins. No match returns false with sErr
					// empty.
					XmlNodeList elementsByTagName = xmlDocument.GetElementsByTagName("nvt");
					for (int i = 0; i < elementsByTagName.Count; i++)
					{
						XmlAttributeCollection attributes = elementsByTagName[i].Attributes;
						if (attributes[0].Name == "id" && attributes[0].Value == nvcptype)
						{
							XmlNode node = elementsByTagName[i];
							sDesc = node.InnerXml;
							return true;
						}
					}
				}
				catch (Exception ex)
				{
					sErr = ex.Message;
				}
			}
			catch (Exception)
			{
				sErr = "Error opening file";
			}
			return false;
		}
	}

}
