using System.Xml;

namespace ElveRo.PG5.XmlTemplateManager
{
	/// <summary>
	/// The objects that a device file names: an Object element gives its description in "desc"
	/// and the number of slots it takes in "slots" (1 when not given).
	/// </summary>
	public class ObjectManager
	{
		private readonly XmlDocument _xmlDoc;

		public ObjectManager(XmlDocument xmlDoc)
		{
			_xmlDoc = xmlDoc;
		}

		/// <summary>The data of the first object of that name, or null when the file has none.</summary>
		public LanverexObjectData GetObjectData(string sObjectName)
		{
			XmlElement objectNode = (XmlElement)_xmlDoc.SelectSingleNode(string.Format("//Object[@name='{0}']", sObjectName));
			if (objectNode == null)
				return null;
			LanverexObjectData data = new LanverexObjectData();
			data.Name = sObjectName;
			data.Desc = objectNode.HasAttribute("desc") ? objectNode.GetAttribute("desc") : sObjectName;
			int iSlots;
			data.NumberOfSlots = int.TryParse(objectNode.GetAttribute("slots"), out iSlots) ? iSlots : 1;
			return data;
		}

		public int GetNumberOfSlots(string sObjectName)
		{
			LanverexObjectData data = GetObjectData(sObjectName);
			return data == null ? 1 : data.NumberOfSlots;
		}
	}
}
