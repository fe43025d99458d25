namespace ElveRo.PG5.XmlTemplateManager
{
	/// <summary>The description of an object (module) of a device file.</summary>
	public class LanverexObjectData
	{
		public string Name;
		public string Desc;
		public int NumberOfSlots;
	}
}
