using System;
using System.IO;
using System.Xml;

namespace ElveRo.PG5.LonIP_Configurator.nsClassLib
{
	/// <summary>XML helpers of the LonMark resource files.</summary>
	public static class clsXmlHlp
	{
		/// <summary>
		/// The type definition (an element sType, "nvt" or "cpt", whose id is sId) in the resource
		/// file sFile; null when the file or the type is not there.
		/// </summary>
		public static XmlNode getTypeNode(string sFile, string sType, string sId)
		{
			if (!File.Exists(sFile))
				return null;
			XmlDocument xDoc = new XmlDocument();
			try
			{
				xDoc.Load(sFile);
			}
			catch (XmlException)
			{
				return null;
			}
			foreach (XmlNode xNode in xDoc.GetElementsByTagName(sType))
			{
				if (xNode.Attributes["id"] != null && xNode.Attributes["id"].Value == sId)
					return xNode;
			}
			return null;
		}
	}
}
