using System.Xml;
using ElveRo.PG5.XmlTemplateManager;

namespace ElveRo.PG5.DeviceConfigurator
{
	/// <summary>An open device file (XML, root LanverexObjectData, the device as its Object).</summary>
	public class DevDocument
	{
		private XmlDocument _xmlDoc;
		public readonly string FilePath;
		public readonly ObjectManager ObjectManager;

		public DevDocument(string sFilePath, XmlDocument xmlDoc)
		{
			FilePath = sFilePath;
			_xmlDoc = xmlDoc;
			ObjectManager = new ObjectManager(xmlDoc);
		}

		public XmlElement GetDeviceElement()
		{
			return _xmlDoc.DocumentElement["Object"];
		}

		public void Close()
		{
			_xmlDoc = null;
		}
	}
}
