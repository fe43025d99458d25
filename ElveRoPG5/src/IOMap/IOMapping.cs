using ElveRo.PG5.SymbolDefinitionBuilder;

namespace ElveRo.PG5.IOMap
{
	/// <summary>
	/// One media mapping of a module of a device: its media on the station (slave) side and on
	/// the manager (master) side, their type, number and update interval.
	/// </summary>
	public class IOMapping
	{
		/// <summary>The slot path given to the mappings of data transfer arrays.</summary>
		public readonly string sSLOTPATH_DATATRANSFER = "DataTransfer";

		public string ModuleID;
		public string ModuleName;
		public string SlotPath;
		/// <summary>The index of the mapping among the enabled mappings of its module.</summary>
		public int Range;
		public SymbolType MediaType;
		public ushort NumberOfMedia;
		public string MediaNameSlave;
		public string MediaNameMaster;
		public int UpdateInterval;
	}
}
